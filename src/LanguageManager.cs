using UnityEngine;
using SunCubeStudio.Localization;


    /// <summary>
    /// Initialize applies the saved language; Change switches it and keeps the choice.
    /// </summary>
    public class LanguageManager : MonoBehaviour, IManager
    {
        public void Initialize()
        {
            LocalizationService.Instance.Localization = Managers.Instance.Data.language;
        }

        public void Change(string language)
        {
            LocalizationService.Instance.Localization = language;
            Managers.Instance.Data.SetLanguage(language);
        }
    }
