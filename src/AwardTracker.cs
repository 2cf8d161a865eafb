using UnityEngine;

/// <summary>
/// Counts each game event in PlayerPrefs and shows an achievement the first time an event is
/// logged.
/// </summary>
public class AwardTracker : NUSingletonMonoBehaviour<AwardTracker>
{
	public void LogEvent(string eventName)
	{
		string key = "award_" + eventName;
		int count = PlayerPrefs.GetInt(key) + 1;
		PlayerPrefs.SetInt(key, count);
		
		// The pop-up registers itself once the GlobalUI scene has loaded; events before that are
		// only counted.
		AchievementUI achievement = NUSingletonMonoBehaviour<GlobalUI>.Instance.achievement;
		if(count == 1 && achievement != null)
		{
			achievement.Show(eventName);
		}
	}
}
