/*
 * Broadcasts LOSE_TRIGGER_IS_REACHED when a collider tagged tagToCheck, Bot by default, enters.
 */
using UnityEngine;

public class LoseTrigger : MonoBehaviour
{
	public string tagToCheck = "Bot";

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(tagToCheck))
			Messenger.Broadcast("LOSE_TRIGGER_IS_REACHED", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
