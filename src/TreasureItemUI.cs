/*
 * Displays one treasure slot in the collection grid. SetupItem writes the title and description
 * and stores the colour and sprite name. Setting disabled then applies either the grey generic
 * sprite with the disabled colour scheme, or the stored sprite with the item's own colours.
 * SetupItem sets the icon from the previously stored name before storing the new one. Because of
 * this, the icon shows the correct sprite only after disabled is assigned.
 */
using UnityEngine;

public class TreasureItemUI : MonoBehaviour
{

	public enum TreasurePickupColor
	{
		Grey,
		Yellow,
		Orange,
		Green,
		Blue,
		Purple,
		Red,
	};

	public UILabel Title;
	public UILabel Description;
	public UISprite background;
	public UISprite icon;
	public TreasurePickupColor itemColor;
	/// <summary>
	/// Never assigned in this class, so it keeps its default value, Grey, the first enum member.
	/// </summary>
	TreasurePickupColor itemDisabledColor;
	bool m_disabled = false;
	string spriteName = string.Empty;
	string spriteDisabledName = "Treasure Grey Generic";

	public bool disabled
	{
		get{ return m_disabled; }
		// The setter reapplies the visuals even when the value does not change, so assigning the
		// same value refreshes the slot.
		set{ m_disabled = value; HandleDisableState(); }
	}

	public void SetupItem(string name, string title, string desc, TreasurePickupColor color)
	{
		Title.text = title;
		Description.text = desc;
		icon.spriteName = spriteName;
		itemColor = color;
		spriteName = name;
	}

	void HandleDisableState()
	{
		if (m_disabled)
		{
			icon.spriteName = spriteDisabledName;
			AdjustColors(itemDisabledColor);
		}
		else
		{
			icon.spriteName = spriteName;
			AdjustColors(itemColor);
		}
	}

	void AdjustColors(TreasurePickupColor color)
	{
		// Each case pairs a background sprite with a title colour and a darker description tint.
		// For example, Grey uses a title of 102/255 (about 0.4) in every channel. Any value not
		// listed changes nothing.
		switch (color)
		{
			case TreasurePickupColor.Grey:
			{
				background.spriteName = "Achievement Grey";
				Title.color = new Color(102.0f / 255.0f,
					102.0f / 255.0f,
					102.0f / 255.0f);

				Description.color = new Color(0.18f,
					0.18f,
					0.18f);
			}
			break;
			case TreasurePickupColor.Blue:
			{
				background.spriteName = "Achievement Blue";
				Title.color = new Color(1f,
					1f,
					1f);

				Description.color = new Color(0f / 255.0f,
					29.0f / 255.0f,
					72.0f / 255.0f);
			}
			break;
			case TreasurePickupColor.Green:
			{
				background.spriteName = "Achievement Green";
				Title.color = new Color(1f,
					1f,
					1f);

				Description.color = new Color(23.0f / 255.0f,
					102.0f / 255.0f,
					0f / 255.0f);
			}
			break;
			case TreasurePickupColor.Orange:
			{
				background.spriteName = "Achievement Orange";
				Title.color = new Color(1f,
					1f,
					1f);

				Description.color = new Color(136.0f / 255.0f,
					37.0f / 255.0f,
					0f / 255.0f);
			}
			break;
			case TreasurePickupColor.Purple:
			{
				background.spriteName = "Achievement Purple";
				Title.color = new Color(1f,
					1f,
					1f);

				Description.color = new Color(47.0f / 255.0f,
					0.0f,
					118.0f / 255.0f);
			}
			break;
			case TreasurePickupColor.Yellow:
			{
				background.spriteName = "Achievement Yellow";
				Title.color = new Color(1f,
					1f,
					1f);

				Description.color = new Color(220.0f / 255.0f,
					127.0f / 255.0f,
					0.0f / 255.0f);
			}
			break;
			case TreasurePickupColor.Red:
			{
				background.spriteName = "Achievement Red";
				Title.color = new Color(1f,
					1f,
					1f);

				Description.color = new Color(133.0f / 255.0f,
					19.0f / 255.0f,
					22.0f / 255.0f);
			}
			break;
		}
	}

}
