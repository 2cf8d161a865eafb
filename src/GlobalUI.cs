using UnityEngine;

/// <summary>
/// Singleton facade over the GlobalUI scene, the interface shared by every scene: achievement
/// pop-ups and the treasure list. The scene is loaded additively when no "GlobalUI" object exists,
/// and its AchievementUI registers itself here.
/// </summary>
public class GlobalUI : NUSingletonMonoBehaviour<GlobalUI>
{
	public AchievementUI achievement;
	
	void Start()
	{
		if(GameObject.Find("GlobalUI") == null)
		{
			Application.LoadLevelAdditiveAsync("GlobalUI");
		}
	}
	
	/// <summary>
	/// Opens the treasure list; callback runs when its back button closes it and may be null.
	/// </summary>
	public void ShowAchievements(DialogDone callback)
	{
		achievement.BrowseAchievements(callback);
	}
	
	public void AchievementDialogClosed()
	{
		achievement.AchievementDialogClosed();
	}
	
	/// <summary>
	/// The achievement window is the treasure list itself: its back button hides its own object and
	/// BrowseAchievements shows the window again.
	/// </summary>
	public TreasureItemHelper GetTreasureInfo(Treasure.eTreasure treasure)
	{
		return achievement.achievementWindow.GetComponent<TreasureDialog>().GetItem(treasure);
	}
}
