/*
 * Shows a pop-up card for one treasure. ShowDialog fills the title, description and icon from a
 * TreasureItemHelper and colours the background and text with the same table TreasureItemUI uses.
 * It then activates the object and schedules HideDialog two seconds later. HideDialog fires the
 * Animator's "Hide" trigger, and HideDialogComplete deactivates the object, although nothing in
 * this class calls it. OnEnable replays the pop-in animation from its start.
 */
using UnityEngine;

public class TreasurePopup : MonoBehaviour
{
	public UILabel title;
	public UILabel description;
	public UISprite background;
	public UISprite icon;

	public void ShowDialog(TreasureItemHelper helper)
	{
		title.text = helper.title;
		description.text = helper.description;
		icon.spriteName = helper.spriteName;

		// Any colour value not listed leaves the previous background and text colours in place.
		switch (helper.color)
		{
			case TreasureItemUI.TreasurePickupColor.Grey:
			{
				background.spriteName = "Achievement Grey";
				title.color = new Color(102.0f / 255.0f,
					102.0f / 255.0f,
					102.0f / 255.0f);

				description.color = new Color(0.18f,
					0.18f,
					0.18f);
			}
			break;
			case TreasureItemUI.TreasurePickupColor.Blue:
			{
				background.spriteName = "Achievement Blue";
				title.color = new Color(1f,
					1f,
					1f);

				description.color = new Color(0f / 255.0f,
					29.0f / 255.0f,
					72.0f / 255.0f);
			}
			break;
			case TreasureItemUI.TreasurePickupColor.Green:
			{
				background.spriteName = "Achievement Green";
				title.color = new Color(1f,
					1f,
					1f);

				description.color = new Color(23.0f / 255.0f,
					102.0f / 255.0f,
					0f / 255.0f);
			}
			break;
			case TreasureItemUI.TreasurePickupColor.Orange:
			{
				background.spriteName = "Achievement Orange";
				title.color = new Color(1f,
					1f,
					1f);

				description.color = new Color(136.0f / 255.0f,
					37.0f / 255.0f,
					0f / 255.0f);
			}
			break;
			case TreasureItemUI.TreasurePickupColor.Purple:
			{
				background.spriteName = "Achievement Purple";
				title.color = new Color(1f,
					1f,
					1f);

				description.color = new Color(47.0f / 255.0f,
					0.0f,
					118.0f / 255.0f);
			}
			break;
			case TreasureItemUI.TreasurePickupColor.Yellow:
			{
				background.spriteName = "Achievement Yellow";
				title.color = new Color(1f,
					1f,
					1f);

				description.color = new Color(220.0f / 255.0f,
					127.0f / 255.0f,
					0.0f / 255.0f);
			}
			break;
			case TreasureItemUI.TreasurePickupColor.Red:
			{
				background.spriteName = "Achievement Red";
				title.color = new Color(1f,
					1f,
					1f);

				description.color = new Color(133.0f / 255.0f,
					19.0f / 255.0f,
					22.0f / 255.0f);
			}
			break;
		}

		// SetActive replays the pop-in only when the object was inactive. A second call made while
		// it is showing just updates the text and schedules another HideDialog.
		gameObject.SetActive(true);
		Invoke("HideDialog", 2.0f);
	}

	public void HideDialog()
	{
		// Cancels every pending HideDialog, so an early manual hide or the first timed one stops
		// any later duplicate trigger.
		CancelInvoke("HideDialog");

		Animator anim = GetComponent<Animator>();
		anim.SetTrigger("Hide");
	}

	public void HideDialogComplete()
	{
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Animator anim = GetComponent<Animator>();
		// Restarts the "PopinTreasure" state on layer 0 at normalized time 0, so each activation
		// animates from the beginning.
		anim.Play("PopinTreasure", 0, 0);
	}
}
