// Stand-in for Unity's Camera and LayerMask: nothing is rendered, only the settings the scripts read and write; not the real engine.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Layers this camera draws: every layer by default.
		public int cullingMask = -1;

		// Per-layer draw distances; 0 uses the far clip plane.
		public float[] layerCullDistances = new float[32];

		// The first active camera tagged MainCamera, or null.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
					if (camera.CompareTag("MainCamera"))
						return camera;
				return null;
			}
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		// Unity's built-in layers; any other name is -1.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				default: return -1;
			}
		}
	}
}
