// Replaces NGUI: UIToggle, an on/off button; current is the toggle whose change is being reported.
using UnityEngine;

public class UIToggle : MonoBehaviour {
	public static UIToggle current;

	// Called when the value changes, with current set to this toggle.
	public System.Action onChange;

	bool m_value;

	public bool value {
		get { return m_value; }
		set {
			if(m_value == value)
				return;
			m_value = value;
			if(onChange != null) {
				UIToggle previous = current;
				current = this;
				onChange();
				current = previous;
			}
		}
	}
}
