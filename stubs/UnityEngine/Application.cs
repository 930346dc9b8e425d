// Stand-in for Unity's Application: data folder, build id, URLs and quitting; not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public static class Application
	{
		static readonly string defaultDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RacingGame");
		static string dataPath = defaultDataPath;

		static Application()
		{
			EngineHost.Resetting += () =>
			{
				dataPath = defaultDataPath;
				bundleIdentifier = "";
				backgroundLoadingPriority = ThreadPriority.BelowNormal;
			};
		}

		// Settable by the host and tests; the folder is created when it is asked for.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		// The build's id, set by the host.
		public static string bundleIdentifier { get; set; } = "";

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static void OpenURL(string url)
		{
			EngineHost.Print("Open URL: " + url);
		}

		// Sends OnApplicationQuit to every live script and saves PlayerPrefs, as Unity does on quit.
		public static void Quit()
		{
			EngineHost.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}
}
