using UnityEngine;

/// <summary>
/// Signature for whoever opened the achievement list, called when the list is closed.
/// </summary>
public delegate void DialogDone();

/// <summary>
/// Pop-up for achievement messages that also opens the achievement list and reports when that list
/// is closed.
/// </summary>
public class AchievementUI : MonoBehaviour
{
	public GameObject achievementWindow;
    public Animator anim;
    public UILabel achievementLabel;

    private DialogDone dialogCallback;

    // Use this for initialization
	void Start ()
    {
        // Registers itself with GlobalUI and hides the window in every scene except GlobalUI.
        if (Application.loadedLevelName != "GlobalUI")
        {
            NUSingletonMonoBehaviour<GlobalUI>.Instance.achievement = this;
            achievementWindow.SetActive(false);
        }
	}

	public void Show (string message)
    {
        achievementLabel.text = message;
        anim.SetTrigger("Show");
	}

    public void BrowseAchievements(DialogDone callback)
    {
        dialogCallback = callback;
        achievementWindow.SetActive(true);
    }

    public void AchievementDialogClosed()
    {
        // The callback stays set after use; a second close calls it again.
        if (dialogCallback != null)
            dialogCallback();
    }
}
