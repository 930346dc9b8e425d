/*
 * Keeps one persistent Managers object that references every manager component. The first instance
 * survives scene loads and initializes each manager in a fixed order; later copies destroy
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;


	public class Managers : MonoBehaviour {
		public static Managers Instance;

		public PlayerManager Player;
		public DataManager Data;
		public AudioManager Audio;
		public GameManager Game;
		public AdsManager Ads;
		public LanguageManager Language;
		public ManagerURL URL;
		public ManagerEconomy Economy;

        private List<IManager> startUpSequence;
        void Awake()
        {
            if (Instance == null) {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                StartUp();
                // Runs after every Initialize, so the Resources assets are unloaded once startup
                // has finished.
                Data.UnloadResources();
            } else if (Instance != this)
                Destroy(gameObject);
        }

		private void StartUp()
		{
            startUpSequence = new List<IManager>();

			// Data must come first, because Game and Language read its loaded values during their
			// own Initialize.
			startUpSequence.Add(Data);
			startUpSequence.Add(Game);
			startUpSequence.Add(Audio);
			startUpSequence.Add(Ads);
			startUpSequence.Add(Language);
			startUpSequence.Add(URL);
			startUpSequence.Add(Player);
			startUpSequence.Add(Economy);

			foreach (var manager in startUpSequence)
				manager.Initialize();

            UnityThreadHelper.Dispatcher.Dispatch(() => {

            });
		}
	}
