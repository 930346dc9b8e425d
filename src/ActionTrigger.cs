/*
 * Broadcasts ACTION_DONE with key and value when a collider tagged tagToCheck enters; no listener
 * is required.
 */
using UnityEngine;

public class ActionTrigger : MonoBehaviour
{
	public string key;
	public int value = 1;
	public string tagToCheck = "Player";

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(tagToCheck))
			Messenger<string, int>.Broadcast("ACTION_DONE", key, value, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
