/*
 * Holds the player's persistent state in two stores and exposes it through read-only properties
 * with setter methods. Settings (first run, steering, language, volumes, rate offered) go to
 * PlayerPrefs. Progress (cash, maximum level, car entries, economy action entries, daily
 * challenge, last enter time, last level and car) goes to one binary dictionary file. Initialize
 * must run before other managers read any property, because it loads prefs, then the Resources
 * assets, then the save file. Setters that call SavePlayerSettings or AutoSave write at once; the
 * others change memory only until the next save, which at the latest happens on pause or quit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class DataManager : MonoBehaviour, IManager {
    /// <summary>
    /// File name under Application.persistentDataPath, shared by load, save and delete.
    /// </summary>
    string fileNameForSavings = "Data.dat";

    public int firstRun { get; private set; }

    public string steeringType { get; private set; }

    public string language { get; private set; }

    public float volumeSound { get; private set; }

    public float volumeMusic { get; private set; }

    public int rateOffered { get; private set; }

    public int moneyCurrent { get; private set; }

    /// <summary>
    /// Kept in memory only; it is not one of the keys written by SavePlayerSavings.
    /// </summary>
    public int moneyReturn { get; private set; }

    public int levelMax { get; private set; }

    public List<EconomyActionSave> economyActionSavings { get; private set; }

    public List<CarSave> carSavings { get; private set; }

    public DailyChallenge dailyChallenge { get; private set; }

    public DateTime lastEnter { get; private set; }

    public int levelLastPlayed { get; private set; }

    public string carLastChosen { get; private set; }

    public EconomySettings economy { get; private set; }

    public CarsInitial carsSettingsInitial { get; private set; }

    public void Initialize () {
        LoadPlayerPrefs ();

        LoadInitialData ();

        LoadPlayerSavings ();
    }

    public void AutoSave () {
        SavePlayerSavings ();
    }

    public void SavePlayerSettings () {
        SavePlayerPrefs ();
    }

    void LoadInitialData () {
        economy = Resources.Load ("Economy/Economy Settings") as EconomySettings;
        carsSettingsInitial = Resources.Load("Cars/Car Initial Settings") as CarsInitial;
    }

    public void UnloadResources () {
        Resources.UnloadAsset (economy);
        Resources.UnloadAsset (carsSettingsInitial);
    }

    void CreatePlayerPrefs () {
        firstRun = 1;
        language = "English";
        volumeSound = 1;
        volumeMusic = 1;
        steeringType = "Arrows";
        rateOffered = 0;
    }

    void LoadPlayerPrefs () {
        // A missing FirstRun key is treated as a first launch: defaults are set and written at
        // once, so later launches take the else branch.
        if (!PlayerPrefs.HasKey ("FirstRun")) {
            CreatePlayerPrefs ();
            SavePlayerPrefs ();
        } else {
            firstRun = PlayerPrefs.GetInt ("FirstRun");
            steeringType = PlayerPrefs.GetString ("SteeringType");
            language = PlayerPrefs.GetString ("Language Selected");
            volumeSound = PlayerPrefs.GetFloat ("Volume Sound");
            volumeMusic = PlayerPrefs.GetFloat ("Volume Music");
            // The explicit 0 default lets prefs written without this key still load as not
            // offered.
            rateOffered = PlayerPrefs.GetInt ("Rate Offered", 0);
        }
    }

    void SavePlayerPrefs () {
        PlayerPrefs.SetInt ("FirstRun", firstRun);
        PlayerPrefs.SetString ("SteeringType", steeringType);
        PlayerPrefs.SetString ("Language Selected", language);
        PlayerPrefs.SetFloat ("Volume Sound", volumeSound);
        PlayerPrefs.SetFloat ("Volume Music", volumeMusic);
        PlayerPrefs.SetInt ("Rate Offered", rateOffered);
        PlayerPrefs.Save ();
    }

    public void SetRateOffered (int newValue) {
        rateOffered = newValue;
        SavePlayerSettings();
    }

    /// <summary>
    /// This only changes memory; it is persisted only when SavePlayerSettings runs later, for
    /// example from SetRateOffered, SetFirstRun or on pause and quit.
    /// </summary>
    public void SetSteeringType (string newValue) {
        steeringType = newValue;
    }

    public void SetFirstRun (int newValue) {
        firstRun = newValue;
        SavePlayerSettings ();
    }

    public void SetVolumeMusic (float newValue) {
        volumeMusic = newValue;
    }

    public void SetVolumeSound (float newValue) {
        volumeSound = newValue;
    }

    public void SetLanguage (string newValue) {
        language = newValue;
    }

    void CreatePlayerSavings () {
        ResetPlayerSavings ();
        SavePlayerSavings ();
    }

    void LoadPlayerSavings () {
        // Any exception, such as a missing file, a missing required key or a failed cast, sends
        // control to the catch, which replaces every progress value with defaults and rewrites the
        // file.
        try {
            string path = Path.Combine (Application.persistentDataPath, fileNameForSavings);
            Dictionary<string, System.Object> inputValues = DataSerializer.ReadBinaryFile<Dictionary<string, System.Object>> (path);
            moneyCurrent = (int)inputValues["Cash Current"];
            levelMax = (int)inputValues["Level Maximum"];
            carSavings = (List<CarSave>)inputValues["Cars Parameters"];
            economyActionSavings = (List<EconomyActionSave>)inputValues["Economy Actions States"];
            dailyChallenge = (DailyChallenge)inputValues["Daily Challenge"];
            lastEnter = (DateTime)inputValues["Last Enter"];
            System.Object loadedLevel;
            // These two keys are optional, so a file saved without them still loads, falling back
            // to level 1 and the Bullet car.
            if(inputValues.TryGetValue("Level Last Played", out loadedLevel))
                levelLastPlayed = (int)loadedLevel;
            else
                levelLastPlayed = 1;
            System.Object loadedCar;
            if(inputValues.TryGetValue("Car Last Chosen", out loadedCar))
                carLastChosen = (string)loadedCar;
            else
                carLastChosen = "Bullet";
        } catch (Exception) {
            CreatePlayerSavings ();
        }
    }

    void SavePlayerSavings () {
        // Keys must match the names LoadPlayerSavings reads; a renamed key there makes the load
        // throw and reset all progress.
        Dictionary<string, System.Object> inputValues = new Dictionary<string, object> ();
        inputValues.Add ("Cash Current", moneyCurrent);
        inputValues.Add ("Level Maximum", levelMax);
        inputValues.Add ("Cars Parameters", carSavings);
        inputValues.Add ("Economy Actions States", economyActionSavings);
        inputValues.Add ("Daily Challenge", dailyChallenge);
        inputValues.Add ("Last Enter", lastEnter);
        inputValues.Add ("Level Last Played", levelLastPlayed);
        inputValues.Add ("Car Last Chosen", carLastChosen);
        string path = Path.Combine (Application.persistentDataPath, fileNameForSavings);
        DataSerializer.WriteBinaryFile<Dictionary<string, System.Object>> (inputValues, path);
    }

    void ResetPlayerSavings () {
        // Defaults for a new or unreadable save: 5000 cash, level 1 unlocked and played, Bullet as
        // the last car, empty car and action lists.
        moneyCurrent = 5000;
        levelMax = 1;
        dailyChallenge = new DailyChallenge ();
        carSavings = new List<CarSave> ();
        economyActionSavings = new List<EconomyActionSave> ();
        lastEnter = DateTime.Now;
        levelLastPlayed = 1;
        carLastChosen = "Bullet";
    }

    public void SetDailyChallenge (DailyChallenge dailyChallenge) {
        this.dailyChallenge = dailyChallenge;
    }

    /// <summary>
    /// Unlike most setters here, this one writes the save file right away.
    /// </summary>
    public void SetLevelMax (int newValue) {
        levelMax = newValue;
        AutoSave ();
    }

    public void SetCashReturn (int newValue) {
        moneyReturn = newValue;
    }

    public void SetCarLastChosen (string newValue) {
        carLastChosen = newValue;
    }

    public void SetLastPlayedLevel(int newValue) {
        levelLastPlayed = newValue;
    }


    /// <summary>
    /// GetCarSave creates the entry when the model is unknown, so this also works for a car never
    /// seen before, and the file is written at once.
    /// </summary>
    public void UpdateAvailabilityOfCar(string carModel, bool available) {
        CarSave car = GetCarSave(carModel);
        car.available = available;
        AutoSave();
    }

    /// <summary>
    /// Upgrade values are copied into the stored entry's upgrades; they reach disk only on the next
    /// AutoSave or exit save.
    /// </summary>
    public void SaveCarUpgrades(string carModel, CarUpgrades upgrades) {
        CarSave car = GetCarSave(carModel);
        upgrades.CopyTo(car.upgrades);
    }

    public void UpdateEconomyActionDaytime (string id, DateTime newDayTime) {
        EconomyActionSave action = GetActionSave (id);
        action.lastHappened = newDayTime;
    }

    public void UpdateEconomyValueLevel (string id, int newLevel) {
        EconomyActionSave action = GetActionSave (id);
        action.level = newLevel;
    }

    public void UpdateCash (int value) {
        moneyCurrent = value;
    }

    /// <summary>
    /// Looks up by model, and on a miss appends a new entry that is unavailable with empty
    /// upgrades, so it is saved with the list; calling GetCarSave with an unknown model therefore
    /// grows carSavings by one.
    /// </summary>
    public CarSave GetCarSave (string model) {
        if (carSavings.Exists (x => x.model == model))
            return carSavings.Find (x => x.model == model);
        else {
            CarSave save = new CarSave { model = model, available = false, upgrades = new CarUpgrades() };
            carSavings.Add (save);
            return save;
        }
    }

    public EconomyActionSave GetActionSave (string actionId) {
        if (economyActionSavings.Exists (x => x.id == actionId))
            return economyActionSavings.Find (x => x.id == actionId);
        else {
            // A new action entry starts at level 0 with DateTime.MinValue as its last occurrence.
            EconomyActionSave save = new EconomyActionSave {
                id = actionId, lastHappened = DateTime.MinValue,
                level = 0
            };
            economyActionSavings.Add (save);
            return save;
        }
    }


    /// <summary>
    /// ContextMenu adds these three commands to the component's menu in the Unity editor.
    /// </summary>
    [ContextMenu ("Clear Prefs")]
    public void ClearPlayerPrefs () {
        PlayerPrefs.DeleteAll ();
    }

    [ContextMenu ("Clear Savings")]
    public void ClearPlayerSavings () {
        string path = Path.Combine (Application.persistentDataPath, fileNameForSavings);
        try {
            File.Delete (path);
        } catch (Exception e) {
            // Failure to delete is only logged with the stack trace; the method does not rethrow.
            Debug.LogError (String.Format ("Something wrong with Player Savings File! {0}", e.StackTrace));
        }
    }

    [ContextMenu ("Clear Savings&Prefs")]
    public void ClearAllSavings () {
        // With both stores cleared, the next Initialize finds no FirstRun key and no file, so it
        // recreates both with defaults.
        ClearPlayerPrefs ();
        ClearPlayerSavings ();
    }

    void OnApplicationPause (bool state) {
        // Saves only when the app is paused, not when it resumes.
        if (state) ExitEvents ();
    }

    void OnApplicationQuit () {
        ExitEvents ();
    }

    void ExitEvents () {
        lastEnter = DateTime.Now;
        // Reads the current level and car from the other managers through Managers.Instance before
        // both stores are written.
        levelLastPlayed = Managers.Instance.Game.levelCurrent;
        carLastChosen = Managers.Instance.Player.car;

        AutoSave();
        SavePlayerSettings();
    }

}
