/*
 * Reads the app's bundle identifier at startup and maps its first 15 characters to a publisher
 * name for store search. FreeGamesBtn and RateUs open the store's publisher search or app page in
 * release builds; debug builds only log the name or bundle.
 */
using UnityEngine;


    public class ManagerURL : MonoBehaviour, IManager
    {
        string bundle;
        string companyName;

        public void Initialize()
        {
            bundle = Application.bundleIdentifier;
            SetCompanyName();
        }

        void SetCompanyName()
        {
            // When the prefix matches no case, companyName keeps its default value.
            var dev = bundle.Substring(0, 15);
            switch (dev)
            {
                case "com.samplegames":
                    companyName = "Sample+Games";
                    break;
                default:
                    break;
            }
        }

        public void FreeGamesBtn()
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Company name: " + companyName);
            }
            else
            {
                Application.OpenURL("market://search?q=pub:" + companyName);
            }
        }

        public void RateUs()
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Bundle: " + bundle);
            }
            else
            {
                Application.OpenURL("market://details?id=" + bundle);
            }
        }
    }
