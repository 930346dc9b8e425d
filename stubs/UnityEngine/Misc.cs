// Stand-in for small Unity pieces (Analytics, ContextMenu, Gizmos, UnityAction); not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		// Nothing is sent: the event is shown on the host's screen.
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value));
			EngineHost.Print("Analytics: " + customEventName + " {" + data + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine
{
	// Adds an editor menu item for the method; there is no editor here.
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;

		public ContextMenu(string itemName)
		{
			menuItem = itemName;
		}
	}

	// Editor scene-view drawing: there is no scene view here, so drawing has no effect.
	public static class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
