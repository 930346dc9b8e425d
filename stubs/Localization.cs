// Stand-in for SunCube Studio's localization asset: holds the current language; not the published package.
using UnityEngine;

namespace SunCubeStudio.Localization
{
	public class LocalizationService
	{
		static LocalizationService instance;

		static LocalizationService()
		{
			EngineHost.Resetting += () => { instance = null; };
		}

		// One service, made at first use.
		public static LocalizationService Instance
		{
			get { return instance ?? (instance = new LocalizationService()); }
		}

		string language = "English";

		public string Localization
		{
			get { return language; }
			set
			{
				language = value;
				EngineHost.Print("Language: " + value);
			}
		}
	}
}
