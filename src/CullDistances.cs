/*
 * Applies per-layer culling distances from the Inspector to this object's camera at start.
 */
using UnityEngine;

public class CullDistances : MonoBehaviour {
	public float[] distances;
	
	// Use this for initialization
	void Start () {
		Camera main = GetComponent<Camera>();
		main.layerCullDistances = distances;
	}
}
