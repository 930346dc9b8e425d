using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the GUI's elements by type and name and handles what every GUI screen shares.
/// </summary>
public class ControllerGUIBase : MonoBehaviour
{
	List<UIElement> elements;

	protected virtual void Awake()
	{
		Subscribe();
		InteractableElements();
	}

	void OnDestroy()
	{
		Unsubscribe();
	}

	// The base listens to nothing itself; subclasses register their own messages.
	protected virtual void Subscribe()
	{
	}

	protected virtual void Unsubscribe()
	{
	}

	protected void InteractableElements()
	{
		elements = new List<UIElement>(GetComponentsInChildren<UIElement>(true));
	}

	protected UIElement GetUIElement(UIType type, string elementName)
	{
		return elements.Find(x => x.type == type && x.gameObject.name == elementName);
	}

	protected void BaseButtonEvents()
	{
		Managers.Instance.Audio.PlayButtonSound();
	}

	protected void OnLoadingStarted()
	{
		gameObject.SetActive(false);
	}

	public void OnMusicVolumeChanged(float volume)
	{
		Messenger<float>.Broadcast("VOLUME_MUSIC_CHANGED", volume, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void OnSoundVolumeChanged(float volume)
	{
		Messenger<float>.Broadcast("VOLUME_SFX_CHANGED", volume, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
