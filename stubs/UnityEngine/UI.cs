// Stand-in for Unity's UI (Text, Image, CanvasGroup): values set are shown on the host's screen; not the real engine.
using System.Globalization;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		string value = "";

		public string text
		{
			get { return value; }
			set
			{
				this.value = value;
				EngineHost.Print("Text " + gameObject.name + ": " + value);
			}
		}
	}

	public class Image : Behaviour
	{
		float fill = 1f;

		// Clamped to [0, 1] as in Unity.
		public float fillAmount
		{
			get { return fill; }
			set
			{
				fill = Mathf.Clamp01(value);
				EngineHost.Print("Image " + gameObject.name + " fill: " + fill.ToString("0.##", CultureInfo.InvariantCulture));
			}
		}
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Component
	{
		float value = 1f;

		public float alpha
		{
			get { return value; }
			set
			{
				this.value = Mathf.Clamp01(value);
				EngineHost.Print(gameObject.name + " alpha: " + this.value.ToString(CultureInfo.InvariantCulture));
			}
		}
	}
}
