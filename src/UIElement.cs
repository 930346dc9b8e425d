/*
 * Tags a GUI object with a type, which GetUIElement matches together with the object's name.
 */
using UnityEngine;

public enum UIType
{
	Screen,
	Overlay,
	Button,
	Label,
	Image
}

public class UIElement : MonoBehaviour
{
	public UIType type;
}
