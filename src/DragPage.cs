using UnityEngine;

/// <summary>
/// A comic-book page that the player drags or taps to turn. Pages form a chain through previousPage
/// and nextPage, and only the active page has its colliders and tweeners on.
/// </summary>
public class DragPage : MonoBehaviour
{
	public GameObject previousPage;
	public GameObject nextPage;
	public UILabel dragAmount;
	public string Sound;
	public string animationName= string.Empty;
	public bool pageTimer = true;
	public bool allowClicks = true;
	
	float m_minDragAmount = 0.2f;
	float m_dragSpeed = 0.5f;
	
	Animator m_anim;
	float m_lastAmount;
	
	float m_nextPageTimer = 4.0f;
	float m_startPageTimer;
	
	void Start()
	{
		UIEventListener.Get(gameObject).onDrag += OnDragNGUI;
		UIEventListener.Get(gameObject).onDragEnd += OnDragEndNGUI;
		UIEventListener.Get(gameObject).onDragStart += OnDragStartNGUI;
		
		if(allowClicks)
			UIEventListener.Get(gameObject).onClick += OnClickNGUI;
	}

	void OnEnable()
	{
		m_anim = gameObject.GetComponent<Animator>();
		m_anim.speed = 1.0f;
		m_anim.Play( "DropIn", 0, 0.0f );
	
		// The first page of the chain (no previousPage) starts active. Every other page starts
		// inert until a neighbour activates it.
		if(previousPage == null)
			ActivatePage();
		else
			DeactivatePage ();
	}

	public void UnflipPage()
	{
		// Negative speed with normalized time 1 plays the flip backwards from its last frame, so
		// the page turns back into place.
		m_anim.speed = -1.0f;
		m_anim.Play( animationName, 0, 1.0f );
	}
	
	public void ActivatePage()
	{
		collider.enabled = true;
		
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxPageTurn");
	
		for(int i = 0; i < transform.childCount; i++)
		{
			GameObject go = transform.GetChild(i).gameObject;
			
			if(go.collider != null)
				go.collider.enabled = true;
		
			UITweener[] tweeners = go.GetComponents<UITweener>();
			foreach(UITweener t in tweeners)
				t.enabled = true;
		}
		
		// Arms the auto-advance countdown only while pageTimer is still true. A drag clears
		// pageTimer for good, so auto-advance stops once the player touches the page.
		if(pageTimer)
			m_startPageTimer = m_nextPageTimer;
		
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play( Sound );
	}
	
	public void DeactivatePage()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Stop( Sound );
		m_startPageTimer = 0.0f;
		
		if(collider != null)
			collider.enabled = false;
		
		for(int i = 0; i < transform.childCount; i++)
		{
			GameObject go = transform.GetChild(i).gameObject;
			
			if(go.collider != null)
				go.collider.enabled = false;
		
			UITweener[] tweeners = go.GetComponents<UITweener>();
			foreach(UITweener t in tweeners)
				t.enabled = false;
		}
	}
	
	void Update()
	{
		if(pageTimer && m_startPageTimer > 0.0f)
		{
			m_startPageTimer -= Time.deltaTime;
			
			if(m_startPageTimer <= 0.0f)
			{
				// Clearing the flag before the click makes the timer fire at most once per page.
				pageTimer = false;
				OnClickNGUI(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Maps the total drag distance into the 0..1 flip progress and eases it toward the last value.
	/// With speed 0.5, a 400-pixel drag gives 200/200 = 1.0, which is a full flip.
	/// </summary>
	float GetDragAmount()
	{
		float drag = UICamera.currentTouch.totalDelta.magnitude*m_dragSpeed;
		float amount = Mathf.Clamp01(drag/200.0f);
		
		return Mathf.Lerp(m_lastAmount, amount, Time.deltaTime * 5.0f);
	}
	
	public void OnDragStartNGUI(GameObject go)
	{
		pageTimer = false;
		m_lastAmount = 0.0f;
	}
	
	public void OnDragNGUI(GameObject go, Vector2 delta)
	{
		string text = string.Empty;
		
		float totalx = UICamera.currentTouch.totalDelta.x;
		
		if(totalx < 0.0f)
		{
			text += "-";
			
			float amount = GetDragAmount();
			
			text += amount.ToString();
			
			// Scrubs the flip to the drag position and freezes the animator there, so the page
			// follows the finger.
			m_anim.Play(animationName, 0, amount);
			m_anim.speed = 0.0f;
			m_lastAmount = amount;
		}
		
		dragAmount.text = text;
	}
	
	public void OnDragEndNGUI(GameObject go)
	{
		float amount = GetDragAmount();
		
		// The player must drag past 0.2 of a flip to commit the turn. Anything shorter snaps the
		// page back.
		if(amount > m_minDragAmount)
		{
			// The direction comes from the last frame's movement, not the total drag, so a swipe
			// that reverses at the end turns the page back.
			if(UICamera.currentTouch.delta.x > 0.0f)
			{
				m_anim.speed = -1.0f;
			}
			else
			{
				m_anim.speed = 1.0f;
				
				if(nextPage != null)
				{
					DragPage dp = nextPage.GetComponent<DragPage>();
					
					if(dp != null)
					{
						dp.ActivatePage();
					}
		
					// The page is deactivated only when a next page exists. On the last page the
					// flip plays forward but the page stays interactive.
					DeactivatePage();
				}
			}
		}
		else
		{
			m_anim.speed = -1.0f;
			
			float totalx = UICamera.currentTouch.totalDelta.x;
			
			if(totalx > 0.0f)
			{
				if(previousPage != null)
				{
					DragPage dp = previousPage.GetComponent<DragPage>();
					dp.UnflipPage();
					
					dp.ActivatePage();
					
					DeactivatePage();
				}
				else
				{
					// A short rightward drag on the first page closes the whole comic book.
					RemoveComicBook();
				}
			}
			else
			{
				// With no normalized time given, the flip restarts from the current position while
				// speed is -1, so it rewinds.
				m_anim.Play( animationName, 0 );
			}
		}
	}
	
	void OnClickNGUI(GameObject go)
	{
		m_anim.speed = 1.0f;
		m_anim.Play( animationName, 0, 0.0f );
		
		// The auto-advance timer also ends up here. On the last page, with no nextPage, the flip
		// plays but the page stays active, as with a drag.
		if(nextPage == null)
			return;
		DragPage dp = nextPage.GetComponent<DragPage>();
		dp.ActivatePage();
		
		DeactivatePage();
	}
	
	void RemoveComicBook()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Stop( Sound );
		MainMenuComicBook comic = transform.parent.GetComponent<MainMenuComicBook>();
		comic.RemoveComicBook();
	}
	
	/// <summary>
	/// Animation event on frame 0, reached when a page is played backwards to the start.
	/// </summary>
	void OnAnimationFrame0()
	{
		MainMenuComicBook comic = transform.parent.GetComponent<MainMenuComicBook>();
		comic.GoBack();
	}
}
