using System;
using UnityEngine;

public class PlayerLayer : MonoBehaviour {
	Transform player;
	Transform thisTransform;
	int selfLayer;
	Camera cameraPlayer;
	Camera cameraWorld;
	LayerMask maskPlayerSaved;
	LayerMask maskWorldSaved;
	bool changed = false;

	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
		thisTransform = transform;
		selfLayer = gameObject.layer;
		Camera[] cameras = FindObjectsOfType<Camera>();
		cameraWorld = Camera.main;
		// The player camera is the first camera found whose tag is "Untagged", and Camera.main
		// serves as the world camera.
		cameraPlayer = Array.Find(cameras, x => x.CompareTag("Untagged"));
		maskPlayerSaved = cameraPlayer.cullingMask;
		maskWorldSaved = cameraWorld.cullingMask;
	}
	
	// Update is called once per frame
	void Update () {
		// Squared distance is compared, so 400 means within 20 units of the player.
		if (Vector3.SqrMagnitude(thisTransform.position - player.position) < 400f) {
			if (!changed) {
				changed = true;
				// Masks are re-saved just before the change so leaving the range restores them as
				// they were then.
				maskPlayerSaved = cameraPlayer.cullingMask;
				maskWorldSaved = cameraWorld.cullingMask;
				// The "Bot" layer moves from the world camera to the player camera.
				cameraPlayer.cullingMask |= 1 << (LayerMask.NameToLayer("Bot") & 31);
				cameraWorld.cullingMask &= ~(1 << (LayerMask.NameToLayer("Bot") & 31));
			}
		} else if (changed) {
			// The changed flag makes this restore run once per exit.
			changed = false;
			cameraPlayer.cullingMask = maskPlayerSaved;
			cameraWorld.cullingMask = maskWorldSaved;
		}
	}
}
