// Stand-in for Unity's Debug: log lines go to the host's screen; not the real engine.
namespace UnityEngine
{
	public static class Debug
	{
		static Debug()
		{
			EngineHost.Resetting += () => { isDebugBuild = false; };
		}

		// Set by the host: true for a development build.
		public static bool isDebugBuild { get; set; }

		public static void Log(object message)
		{
			EngineHost.Print("Log: " + message);
		}

		public static void LogError(object message)
		{
			EngineHost.Print("Error: " + message);
		}
	}
}
