/*
 * Holds session game state, including current and maximum level, play mode, steering type and the
 * daily challenge, and drives scene loads, pausing and the daily challenge timer. Initialize
 * copies its starting values from DataManager, so that manager must be initialized first. A new
 * daily challenge is generated whenever the configured period since the last one has elapsed, and
 * it is handed back to DataManager to be saved. Level, first-run and rate changes are forwarded to
 * DataManager, and on pause or quit the current state is sent as an analytics event.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Analytics;



    public enum GameStates
    {
        /// <summary>
        /// None is -1, so Splash is 0 and GameSettings is 9; these integers are what ExitEvents
        /// reports, so reordering members changes the logged values.
        /// </summary>
        None = -1,
        Splash,
        Menu,
        Game,
        Results,
        TimeOut,
        LoadingScreen,
        GamePlayMain,
        GamePlayDaylyChallenge,
        GamePause,
        GameSettings
    }

    public class GameManager : MonoBehaviour, IManager
    {
        [SerializeField] int levelCount = 10;
        /// <summary>
        /// Minutes between daily challenge generations, used by RestTimeToChallenge.
        /// </summary>
        [SerializeField] int periodDailyChallengeMinute = 3;
        [SerializeField] int minBotOffset = 3;
        [SerializeField] int maxBotOffset = 10;
        /// <summary>
        /// Inspector template that GenerateDailyChallenge copies into each new challenge.
        /// </summary>
        [SerializeField] CarCharacteristics dailyChallengeCharacteristic;

        public bool test;
        int firstRun;

        public GameStates state { get; private set; }

        public int levelCurrent { get; private set; }

        public int levelMax { get; private set; }

        public string playMode { get; private set; }

        public string steeringType { get; private set; }

        public DailyChallenge dailyChallenge { get; private set; }

        public bool AvailableDayChall
        {
            get
            {
                // Reading this property can regenerate the challenge, so a won challenge becomes
                // available again once the period has elapsed.
                CheckNewDailyChallenge();
                return !dailyChallenge.win;
            }
        }

        public bool RateOffered
        {
            get
            {
                return Managers.Instance.Data.rateOffered == 1;
            }
            set
            {
                // Stored as 1 or 0 in DataManager, and the setter writes PlayerPrefs immediately.
                var newValue = value == true ? 1 : 0;
                Managers.Instance.Data.SetRateOffered(newValue);
            }
        }

        public int LevelCount { get; private set; }

        public bool FirstRun
        {
            get { return firstRun == 1; }
        }

        public void Initialize()
        {
            firstRun = Managers.Instance.Data.firstRun;
            levelMax = Managers.Instance.Data.levelMax;
            levelCurrent = Managers.Instance.Data.levelLastPlayed;
            playMode = "PLAY_MAIN";
            dailyChallenge = Managers.Instance.Data.dailyChallenge;
            steeringType = Managers.Instance.Data.steeringType;
            LevelCount = levelCount;
            // The challenge check, steering setup and timeScale reset run after the fields are
            // filled, because they read levelMax, dailyChallenge and steeringType.
            CheckNewDailyChallenge();
            SetSteeringType(steeringType);
            Play();
        }

        public void CheckNewDailyChallenge()
        {
            // A lastGenerated of DateTime.MinValue is treated as never generated.
            if (dailyChallenge.lastGenerated == DateTime.MinValue || RestTimeToChallenge() <= TimeSpan.Zero)
                GenerateDailyChallenge();
        }

        public TimeSpan RestTimeToChallenge()
        {
            // Example: with a 3 minute period and a challenge made 1 minute ago the result is 2
            // minutes; at 5 minutes ago it is -2, which is clamped to zero.
            TimeSpan period = TimeSpan.FromMinutes(periodDailyChallengeMinute) - (DateTime.Now - dailyChallenge.lastGenerated);
            period = period > TimeSpan.Zero ? period : TimeSpan.Zero;
            return period;
        }

        void GenerateDailyChallenge()
        {
            // Model names of all cars in the initial car settings, which are offered to the
            // generator.
            var modelArr = Managers.Instance.Data.carsSettingsInitial.carsInitialSettings.Select(carSettings => carSettings.model).ToArray();

            // Copies each template field into a new CarCharacteristics, building each min/max pair
            // again from the template's values.
            CarCharacteristics chars = new CarCharacteristics
            {
                gearsCount = dailyChallengeCharacteristic.gearsCount,
                gearShiftingDelay = dailyChallengeCharacteristic.gearShiftingDelay,
                maximumBrakeTorque = new CharacteristicsValues(
                    dailyChallengeCharacteristic.maximumBrakeTorque.min,
                    dailyChallengeCharacteristic.maximumBrakeTorque.max),
                maximumEngineTorque = new CharacteristicsValues(
                    dailyChallengeCharacteristic.maximumEngineTorque.min,
                    dailyChallengeCharacteristic.maximumEngineTorque.max),
                maximumSpeed = new CharacteristicsValues(
                    dailyChallengeCharacteristic.maximumSpeed.min,
                    dailyChallengeCharacteristic.maximumSpeed.max),
                nosConsumption = new CharacteristicsValues(
                    dailyChallengeCharacteristic.nosConsumption.min,
                    dailyChallengeCharacteristic.nosConsumption.max),
                nosMultiplier = new CharacteristicsValues(
                    dailyChallengeCharacteristic.nosMultiplier.min,
                    dailyChallengeCharacteristic.nosMultiplier.max),
                steeringHelper = dailyChallengeCharacteristic.steeringHelper,
                steeringHelperStrength = dailyChallengeCharacteristic.steeringHelperStrength,
                steerXAngle = new CharacteristicsValues(
                    dailyChallengeCharacteristic.steerXAngle.min,
                    dailyChallengeCharacteristic.steerXAngle.max),
                useTurbo = dailyChallengeCharacteristic.useTurbo,
                XSpeed = dailyChallengeCharacteristic.XSpeed
            };

            // The result is also passed to DataManager so it is included in the next save.
            dailyChallenge = DailyChallenge.Generate(levelMax, modelArr, chars, minBotOffset, maxBotOffset, 10);
            Managers.Instance.Data.SetDailyChallenge(dailyChallenge);
        }

        public void StartDailyChallenge()
        {
            playMode = "PLAY_DAILY_CHALLENGE";
            SceneManagerWithLoading.Load("Game");
        }

        public void WinDailyChallenge()
        {
            // After this AvailableDayChall returns false until a new challenge is generated.
            dailyChallenge.win = true;
        }

        public void SetSteeringType(string param)
        {
            switch (param)
            {
                case "Accelerometer":
                    RCC_Settings.Instance.useAccelerometerForSteering = true;
                    RCC_Settings.Instance.useSteeringWheelForSteering = false;
                    steeringType = "Accelerometer";
                    break;
                case "Wheel":
                    RCC_Settings.Instance.useSteeringWheelForSteering = true;
                    RCC_Settings.Instance.useAccelerometerForSteering = false;
                    steeringType = "Wheel";
                    break;
                case "Arrows":
                    RCC_Settings.Instance.useAccelerometerForSteering = false;
                    RCC_Settings.Instance.useSteeringWheelForSteering = false;
                    steeringType = "Arrows";
                    break;
                // Any unrecognised value sets up RCC and steeringType the same way as Arrows.
                default:
                    RCC_Settings.Instance.useAccelerometerForSteering = false;
                    RCC_Settings.Instance.useSteeringWheelForSteering = false;
                    steeringType = "Arrows";
                    break;
            }
            // DataManager only stores this in memory; it reaches PlayerPrefs on the next settings
            // save.
            Managers.Instance.Data.SetSteeringType(param);

            Messenger.Broadcast("STEERING_TYPE_WAS_SET", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        public void MoveNextLevel()
        {
            // The message is sent before the Game scene load is requested.
            Messenger.Broadcast("MOVE_NEXT_LEVEL", MessengerMode.DONT_REQUIRE_LISTENER);
            SceneManagerWithLoading.Load("Game");
        }

        public void StartGame(int levelIndex)
        {
            playMode = "PLAY_MAIN";
            levelCurrent = levelIndex;
            SceneManagerWithLoading.Load("Game");
        }

        public void Restart()
        {
            // Reloads the Game scene with the current playMode and levelCurrent unchanged.
            SceneManagerWithLoading.Load("Game");
        }

        public void Menu()
        {
            SceneManagerWithLoading.Load("Menu");
        }

        public void Play()
        {
            // Play and Pause work through Time.timeScale, so a timeScale of 0 stops anything
            // driven by scaled time.
            Time.timeScale = 1;
        }

        public void Pause()
        {
            Time.timeScale = 0;
        }

        public void SetGameState(GameStates newState)
        {
            // Assigning the same state again is ignored.
            if (state == newState) return;
            state = newState;
        }

        public void StartGameOnFirstRun()
        {
            // The cleared flag is written to PlayerPrefs before level 1 is started.
            FirstRunDone();
            StartGame(1);
        }

        void FirstRunDone()
        {
            firstRun = 0;
            Managers.Instance.Data.SetFirstRun(firstRun);
        }

        public void IncreaseMaxLevel()
        {
            // The new maximum is written to the save file at once through DataManager.SetLevelMax.
            levelMax++;
            Managers.Instance.Data.SetLevelMax(levelMax);
        }

        public void SetLevelCurrent(int newValue)
        {
            levelCurrent = newValue;
        }

        public void ResetLevelCurrent()
        {
            SetLevelCurrent(0);
        }

        void OnApplicationPause(bool state)
        {
            // Only a pause into the background sends the event; resuming does not.
            if (state) ExitEvents();
        }

        void OnApplicationQuit()
        {
            ExitEvents();
        }

        void ExitEvents()
        {
            string eventName = "Quit Screen";
            var parameters = new Dictionary<string, System.Object>();
            // The screen is sent as the integer value of the current GameStates member.
            parameters.Add("Screen", (int)state);
            Analytics.CustomEvent(eventName, parameters);
        }
    }
