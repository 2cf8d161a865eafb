/*
 * Controls a comic book panel. RemoveComicBook fades out the child HUD and replays each page's
 * DropOut animation from its start at normal speed. GoBack hides the panel and shows the back
 * object.
 */
using UnityEngine;

public class MainMenuComicBook : MonoBehaviour {
	
	public GameObject[] pages;
	public GameObject back;
	
	void OnEnable()
	{
	}
	
	public void RemoveComicBook()
	{
		MainMenuComicBookHUD hud = GetComponentInChildren<MainMenuComicBookHUD>();
		hud.HideHUD();
		for(int i = 0; i < pages.Length; i++)
		{
			Animator anim = pages[i].GetComponent<Animator>();
			anim.speed = 1;
			anim.Play ("DropOut", 0, 0);
		}
	}
	
	
	public void GoBack()
	{
		gameObject.SetActive(false);
		back.SetActive(true);
	}
}
