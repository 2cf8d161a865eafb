// Replaces NGUI: UIButton, keeps the sprite name the button shows in its normal state.
using UnityEngine;

public class UIButton : MonoBehaviour {
	public string normalSprite;
}
