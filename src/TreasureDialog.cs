/*
 * Shows the treasure collection as a scrolling grid. CompileList builds a lookup of title,
 * description, sprite and colour per treasure, indexed by the treasure enum's integer value.
 * UpdateIcons clears the grid and refills it with prefab rows that each hold two slots. It marks
 * every slot disabled unless PlayerPrefs holds a key named after that treasure. A static flag
 * defers the rebuild to the next Update while the dialog is active. SetDirty and OnEnable arm that
 * flag, and GetItem lets other code read the catalogue.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureDialog : MonoBehaviour {

	public UILabel subTitle;
	public GameObject ItemPrefab;
	public UIGrid grid;

	/// <summary>
	/// Indexing with (int) on the enum relies on its values running from 0 to count - 1. Enum
	/// entries with no helper assigned in CompileList stay null.
	/// </summary>
	TreasureItemHelper[] items;
	/// <summary>
	/// 0 means never built, 1 means a rebuild is pending, and 2 means built. Because the field is
	/// static, all instances share it and it keeps its value while the dialog is disabled.
	/// </summary>
	static int m_bUpdate = 0;

	/// <summary>
	/// Fills items before any Update can call UpdateIcons.
	/// </summary>
	void Awake()
	{
		CompileList();
	}

	void OnEnable()
	{
		// Only the very first enable arms a rebuild. Later reopenings reuse the existing rows
		// unless SetDirty has set the flag back to 1.
		if (m_bUpdate == 0)
		{
			m_bUpdate = 1;
		}
	}

	public void BackButton()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");

		// The dialog deactivates before GlobalUI is told it closed.
		gameObject.SetActive(false);

		NUSingletonMonoBehaviour<GlobalUI>.Instance.AchievementDialogClosed();
	}

	public TreasureItemHelper GetItem(Treasure.eTreasure pickup)
	{
		// CompileList is called here so GetItem works even if the dialog has never been active and
		// Awake has not yet run.
		CompileList();
		return items[(int)pickup];
	}

	void Update()
	{
		// Update runs only while the object is active, so a SetDirty issued while the dialog is
		// hidden takes effect on the first frame after it is shown.
		if (m_bUpdate == 1)
		{
			UpdateIcons();
			m_bUpdate = 2;
		}
	}

	public void SetDirty()
	{
		m_bUpdate = 1;
	}

	public void UpdateIcons()
	{
		// The colour markup [7CFC00] ... [-] tints only the count. For example, 3 collected out of
		// 40 reads "3/40" in that colour.
		int treasuresAchieved = Treasure.TreasureCount();
		int totalTreasures = System.Enum.GetNames(typeof(Treasure.eTreasure)).Length;

		Treasure.eTreasure[] allTreasures = (Treasure.eTreasure[])System.Enum.GetValues(typeof(Treasure.eTreasure));

		subTitle.text = "TOTAL TREASURES COLLECTED: [7CFC00]" + treasuresAchieved + "/" + totalTreasures + "[-]";
		
		UIScrollView view = grid.transform.parent.GetComponent<UIScrollView>();
		// The scroll view is reset before clearing and again after layout, so the list always
		// reopens at the top.
		view.ResetPosition();

		List<Transform> children = grid.GetChildList();
		// Every old row is destroyed, walking backwards through the list. Unity's Destroy takes
		// effect at the end of the frame.
		for(int target = children.Count - 1; target >= 0; target--)
			Destroy(children[target].gameObject);
	
		// get size of dialog
		UIPanel panel = view.GetComponent<UIPanel>();
		Vector2 viewSize = panel.GetViewSize();

		// Each grid cell, and below each row widget, spans the panel's full visible width, so
		// every row holds two items side by side.
		grid.cellWidth = viewSize.x;
		grid.repositionNow = true;

		// The flag alternates on every item. An even index creates a new row and fills slot 0, and
		// an odd index fills slot 1 of that same row. For example, items 0 and 1 share row one,
		// and items 2 and 3 share row two.
		bool bCreateParent = true;
		GameObject parentObject = null;
		for(int i = 0; i < items.Length; i++)
		{
			// Defaults to slot 1 for the second item of a row. It is reset to 0 only when a new
			// row is created.
			int childIndex = 1;
			if(bCreateParent)
			{
				parentObject = NGUITools.AddChild(grid.gameObject, ItemPrefab);
				// Reset after AddChild so every row starts at unit scale and zero offset before
				// the grid positions it.
				parentObject.transform.localScale = Vector3.one;
				parentObject.transform.localPosition = Vector3.zero;

				UIWidget parentWidget = parentObject.GetComponent<UIWidget>();
				parentWidget.width = Mathf.FloorToInt(viewSize.x);
				childIndex = 0;
			}

			Transform location = parentObject.transform.GetChild(childIndex);
			TreasureItemUI item = location.gameObject.GetComponent<TreasureItemUI>();
			// Each item's data is read from the helper at the same index as its enum value.
			item.SetupItem(items[i].spriteName, items[i].title, items[i].description, items[i].color);
			// Must follow SetupItem, because setting disabled is what applies the new icon sprite
			// and colours. Only the existence of the PlayerPrefs key matters, not its stored
			// value. allTreasures[i] matches items[i] only while enum values equal their
			// positions.
			item.disabled = !PlayerPrefs.HasKey(allTreasures[i].ToString());

			bCreateParent = !bCreateParent;
		}
		
		// if there is one left over from creating the second set, set it to false
		if(!bCreateParent)
		{
			Transform lastLocation = parentObject.transform.GetChild(1);
			lastLocation.gameObject.SetActive(false);
		}

		// Forces layout now, since repositionNow alone would wait for the grid's own update.
		grid.Reposition();

		view.ResetPosition();
	}

	void DebugUnlockItem(Treasure.eTreasure id)
	{
		// Any stored value unlocks the item, because unlock checks use HasKey only.
		PlayerPrefs.SetInt(id.ToString(), 1);
	}

	void CompileList()
	{
		// Builds the table once. After that the same array is reused, so later edits to this code
		// only apply to a newly loaded dialog.
		if (items == null || items.Length == 0)
		{
			int numTreasure = System.Enum.GetNames(typeof(Treasure.eTreasure)).Length;
			// Sized from the enum's name count, so every enum member has a slot even if no helper
			// is assigned to it below.
			items = new TreasureItemHelper[numTreasure];

			// The first argument is a sprite name. An empty string would make the helper fall back
			// to that colour's generic sprite.
			items[(int)Treasure.eTreasure.TREASURE_ALARMCLOCK] = new TreasureItemHelper("Treasure Alarm Clock", "ALARM CLOCK", "NEVER WAKE UP HAPPY AGAIN!", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_APPLE] = new TreasureItemHelper("Treasure Apple", "APPLE", "AN APPLE A DAY KEEPS THE BRAINLINGS AWAY", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_BACKPACK] = new TreasureItemHelper("Treasure Backpack", "BACKPACK", "USE THIS TO CARRY AROUND ALL OF YOUR TREASURE, AND A CHANGE OF UNDERWEAR BECAUSE ACCIDENTS DO HAPPEN!", TreasureItemUI.TreasurePickupColor.Purple);
			items[(int)Treasure.eTreasure.TREASURE_BALLOON] = new TreasureItemHelper("Treasure Balloon", "BALLOON", "WHO DOESN'T LOVE A GOOD BALLOON?", TreasureItemUI.TreasurePickupColor.Yellow);
			items[(int)Treasure.eTreasure.TREASURE_BARKINGCHEESE] = new TreasureItemHelper("Treasure Barking Cheese", "BARKING CHEESE", "CHEESE HAS NEVER BEEN SO LOUD.", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_BBQCHICKEN] = new TreasureItemHelper("Treasure BBQ", "BBQ CHICKEN", "CHICKEN SO GOOD, THEY PUT A BBQ IN FRONT OF IT.", TreasureItemUI.TreasurePickupColor.Blue);
			items[(int)Treasure.eTreasure.TREASURE_BIKE] = new TreasureItemHelper("Treasure Bike", "BIKE", "DON'T FORGET TO WEAR A HELMET.", TreasureItemUI.TreasurePickupColor.Blue);
			items[(int)Treasure.eTreasure.TREASURE_BIRDBATH] = new TreasureItemHelper("Treasure Birdbath", "BIRD BATH", "BIRDS GET DIRTY TOO, YOU KNOW.", TreasureItemUI.TreasurePickupColor.Purple);
			items[(int)Treasure.eTreasure.TREASURE_BLENDER] = new TreasureItemHelper("Treasure Blender", "BLENDER", "MAYBE THIS WILL HELP SMOOTH THINGS OVER WITH THE BRAINLINGS.", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_BLUEPRINTS] = new TreasureItemHelper("Treasure Blueprint", "BLUEPRINTS", "IT WOULD BE COOL IF THESE BLUEPRINTS SHOWED YOU HOW TO BUILD SOMETHING. THEY DON'T, BUT IT WOULD BE COOL.", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_BONE] = new TreasureItemHelper("Treasure Bone", "BONE", "JUST IN CASE YOU LOSE ONE OF YOUR OWN.", TreasureItemUI.TreasurePickupColor.Orange);
			items[(int)Treasure.eTreasure.TREASURE_BOOMBOX] = new TreasureItemHelper("Treasure Boombox", "BOOM BOX", "TURN IT UP!", TreasureItemUI.TreasurePickupColor.Yellow);
			items[(int)Treasure.eTreasure.TREASURE_BRAINLIUSPAINTING] = new TreasureItemHelper("Treasure Painting", "BRAINLIUS PAINTING", "EVEN THE BEHOLDER DOESN'T LIKE THIS PAINTING.", TreasureItemUI.TreasurePickupColor.Purple);
			items[(int)Treasure.eTreasure.TREASURE_BRIIANTEDDYBEAR] = new TreasureItemHelper("Treasure Teddy Bear", "BRIIAN TEDDY BEAR", "SQUEEZE IN CASE OF EMERGENCY.", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_CAMERA] = new TreasureItemHelper("Treasure Camera", "CAMERA", "NO SELFIES!", TreasureItemUI.TreasurePickupColor.Orange);
			items[(int)Treasure.eTreasure.TREASURE_CARRIAGE] = new TreasureItemHelper("Treasure Carriage", "CARRIAGE", "WHO NEEDS A CAR WHEN YOU HAVE A CARRIAGE?", TreasureItemUI.TreasurePickupColor.Yellow);
			items[(int)Treasure.eTreasure.TREASURE_CELLPHONE] = new TreasureItemHelper("Treasure Cellphone", "CELLPHONE", "YOU CAN RECEIVE UNLIMITED TEXTS.", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_CHEETAHUNDERWEAR] = new TreasureItemHelper("Treasure Underwear", "CHEETAH UNDERWEAR", "YOU GOT JUNGLE FEVER!", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_COWBELL] = new TreasureItemHelper("Treasure Cowbell", "COWBELL", "NO TIPPING.", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_CYBERBROOM] = new TreasureItemHelper("Treasure Cyber Broom", "CYBER BROOM", "EVEN THE INTERNET COULD USE A GOOD CLEANING FROM TIME TO TIME.", TreasureItemUI.TreasurePickupColor.Blue);
			items[(int)Treasure.eTreasure.TREASURE_DATACUBE] = new TreasureItemHelper("Treasure Data Cube", "DATA CUBE", "IT'S A CUBE AND DATA.", TreasureItemUI.TreasurePickupColor.Yellow);
			items[(int)Treasure.eTreasure.TREASURE_DENTURES] = new TreasureItemHelper("Treasure Denture", "DENTURES", "YOUR DENTIST WOULD BE PROUD.", TreasureItemUI.TreasurePickupColor.Orange);
			items[(int)Treasure.eTreasure.TREASURE_DRUMSET] = new TreasureItemHelper("Treasure Drum Set", "DRUM SET", "NO PRACTICING BEFORE 11:00 AM.", TreasureItemUI.TreasurePickupColor.Yellow);
			items[(int)Treasure.eTreasure.TREASURE_FIRSTAIDBOX] = new TreasureItemHelper("Treasure First Aid", "FIRST-AID BOX", "THERE ARE TWO BAND AIDS AND A MELTED PACK OF ICE IN THIS THING.", TreasureItemUI.TreasurePickupColor.Orange);
			items[(int)Treasure.eTreasure.TREASURE_FOOTBALL] = new TreasureItemHelper("Treasure Football", "FOOTBALL", "DOWN, SET, HUT!", TreasureItemUI.TreasurePickupColor.Blue);
			items[(int)Treasure.eTreasure.TREASURE_GNOME] = new TreasureItemHelper("Treasure Gnome", "GNOME", "EVERY TREASURE HUNTER NEEDS A GNOME.", TreasureItemUI.TreasurePickupColor.Purple);
			items[(int)Treasure.eTreasure.TREASURE_GUITAR] = new TreasureItemHelper("Treasure Guitar", "GUITAR", "MUSICAL TALENTS NOT INCLUDED.", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_GUMBALLMACHINE] = new TreasureItemHelper("Treasure Gumball", "GUMBALL MACHINE", "BLUE BUBBLES FOR HOURS.", TreasureItemUI.TreasurePickupColor.Orange);
			items[(int)Treasure.eTreasure.TREASURE_JOYSTICK] = new TreasureItemHelper("Treasure Joystick", "JOYSTICK", "NOW YOU CAN PLAY THE RUINS BELOW FOREVER.", TreasureItemUI.TreasurePickupColor.Orange);
			items[(int)Treasure.eTreasure.TREASURE_KEYGUITAR] = new TreasureItemHelper("Treasure Keyguitar", "KEY-TAR", "IT'S A GUITAR WITH KEYS!", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_KIDDYPOOL] = new TreasureItemHelper("Treasure Pool", "KIDDY POOL", "PRACTICE YOUR BACKSTROKE IN STYLE.", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_MAKEUPCASE] = new TreasureItemHelper("Treasure Makeup Box", "MAKE-UP CASE", "YOUR NAILS NEED PAINTING.", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_MIRROR] = new TreasureItemHelper("Treasure Mirror", "MIRROR", "MIRROR, ON THE WALL, WHO IS THE BRAINLIUS OF THEM ALL?", TreasureItemUI.TreasurePickupColor.Blue);
			items[(int)Treasure.eTreasure.TREASURE_OOZEJAR] = new TreasureItemHelper("Treasure Jar", "OOZE JAR", "TAKE CARE OF THE JAR OR YOU'LL JUST HAVE OOZE.", TreasureItemUI.TreasurePickupColor.Blue);
			items[(int)Treasure.eTreasure.TREASURE_PERFUMEBOTTLE] = new TreasureItemHelper("Treasure Perfume", "PERFUME BOTTLE", "IF YOU DON'T SMELL NICE, WHAT'S THE POINT?", TreasureItemUI.TreasurePickupColor.Green);
			items[(int)Treasure.eTreasure.TREASURE_PINATA] = new TreasureItemHelper("Treasure Pinata", "PIÑATA", "DID SOMEONE SAY PIÑATA PARTY?", TreasureItemUI.TreasurePickupColor.Purple);
			items[(int)Treasure.eTreasure.TREASURE_REMOTE] = new TreasureItemHelper("Treasure Remote", "REMOTE", "NOW YOU CAN PVR OH NO: IT'S AN ALIEN INVASION!", TreasureItemUI.TreasurePickupColor.Yellow);
			items[(int)Treasure.eTreasure.TREASURE_ROOTBEAR] = new TreasureItemHelper("Treasure Trophy", "ROOT BEAR", "WHO KNEW THEY MADE A TROPHY FOR CHILI ROOT BEER?", TreasureItemUI.TreasurePickupColor.Purple);
			items[(int)Treasure.eTreasure.TREASURE_RUBBERDUCKY] = new TreasureItemHelper("Treasure Duck", "RUBBER DUCKY", "NEVER TAKE A BATH ALONE AGAIN!", TreasureItemUI.TreasurePickupColor.Red);
			items[(int)Treasure.eTreasure.TREASURE_TEAPOT] = new TreasureItemHelper("Treasure Teapot", "TEAPOT", "I'M A LITTLE TEAPOT, SHORT AND STOUT.", TreasureItemUI.TreasurePickupColor.Yellow);
		}
	}

	bool IsUnlocked(Treasure.eTreasure id)
	{
		// Uses the same unlock rule as UpdateIcons: the key exists, whatever its value.
		return PlayerPrefs.HasKey(id.ToString());
	}
}

/// <summary>
/// Holds the display data for one treasure, shared by the dialog grid and TreasurePopup.
/// </summary>
public class TreasureItemHelper
{
	public TreasureItemUI.TreasurePickupColor color;
	public string spriteName = string.Empty;
	public string title = string.Empty;
	public string description = string.Empty;

	/// <summary>
	/// Leaves the strings empty and the colour at the enum's first member, Grey.
	/// </summary>
	public TreasureItemHelper() { }

	public TreasureItemHelper(string inSprite, string inTitle, string inDescription, TreasureItemUI.TreasurePickupColor inColor)
	{
		spriteName = inSprite;
		title = inTitle;
		description = inDescription;
		color = inColor;

		// The fallback applies only to an empty string. A null name does not equal string.Empty,
		// so it is kept as null.
		if (spriteName == string.Empty)
		{
			switch (inColor)
			{
				case TreasureItemUI.TreasurePickupColor.Green:
					spriteName = "Treasure Green Generic";
					break;
				case TreasureItemUI.TreasurePickupColor.Orange:
					spriteName = "Treasure Orange Generic";
					break;
				case TreasureItemUI.TreasurePickupColor.Purple:
					spriteName = "Treasure Purple Generic";
					break;
				case TreasureItemUI.TreasurePickupColor.Red:
					spriteName = "Treasure Red Generic";
					break;
				case TreasureItemUI.TreasurePickupColor.Yellow:
					spriteName = "Treasure Yellow Generic";
					break;
				// Grey and Blue both land here, so each gets the blue generic sprite.
				default:
					spriteName = "Treasure Blue Generic";
					break;
			}
		}
	}
}
