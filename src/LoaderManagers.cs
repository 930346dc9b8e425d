/*
 * Creates the managers prefab when no Managers singleton exists yet.
 */
using UnityEngine;

	public class LoaderManagers : MonoBehaviour
	{
		public GameObject prefabManagers;

		private void Awake()
		{
			if (Managers.Instance == null)
				Instantiate(prefabManagers);
		}
	}
