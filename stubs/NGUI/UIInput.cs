// Stand-in for NGUI's UIInput: the text field the player types into; its value shows on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	public string value
	{
		get { return label != null ? label.text : string.Empty; }
		set { if (label != null) label.text = value ?? string.Empty; }
	}
}
