// Replaces NGUI: UICenterOnChild, marks the object a scroll view centres on; nothing scrolls here.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour {
}
