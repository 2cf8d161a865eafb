// Replaces NGUI: UI2DSprite, a widget showing a Unity sprite.
using UnityEngine;

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
}
