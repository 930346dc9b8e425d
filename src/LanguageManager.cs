using UnityEngine;
using SunCubeStudio.Localization;


    /// <summary>
    /// Initialize does nothing; switching language is done only through Change.
    /// </summary>
    public class LanguageManager : MonoBehaviour, IManager
    {
        public void Initialize()
        {
        }

        public void Change(string language)
        {
            LocalizationService.Instance.Localization = language;
        }
    }
