/*
 * Integration tests for the game's managers. Each test calls Boot from the GameTest base, drives
 * the game through manager calls and GameHost clicks, then checks PlayerPrefs, the Data.dat save,
 * scene state or lines printed to EngineHost.Lines. A second Boot inside a test stands for the
 * next start, so assertions after it check only what was persisted. Where Application.Quit or
 * OnApplicationPause comes before that Boot, the test relies on saving at exit or on pause. Many
 * assertions read the last printed line, so no call may come between an action and its check.
 */
using System;
using System.IO;
using System.Linq;
using SunCubeStudio.Localization;
using UnityEngine;
using Xunit;

public class ManagerTests : GameTest
{
	[Fact]
	public void FirstRunWritesDefaultSettingsAndRateOfferedAndFirstRunDoneAreKept()
	{
		Boot();
		// The first boot writes the default prefs: steering Arrows, English, and both volumes at
		// 1.
		Assert.Equal(1, PlayerPrefs.GetInt("FirstRun"));
		Assert.Equal("Arrows", PlayerPrefs.GetString("SteeringType"));
		Assert.Equal("English", PlayerPrefs.GetString("Language Selected"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("Volume Music"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("Volume Sound"));
		Assert.True(M.Game.FirstRun);
		Assert.False(M.Game.RateOffered);

		// RateOffered is set before StartGameOnFirstRun, so the next Boot shows that the first-run
		// flag and this flag are saved together.
		M.Game.RateOffered = true;
		M.Game.StartGameOnFirstRun();
		// One second of engine time lets the scene switch to "Game" at level 1.
		EngineHost.Run(1f);
		Assert.Equal("Game", EngineHost.sceneName);
		Assert.Equal(1, M.Game.levelCurrent);

		Boot(); // both are written at once: no quit needed
		Assert.False(M.Game.FirstRun);
		Assert.True(M.Game.RateOffered);
	}

	[Fact]
	public void ProgressIsSavedOnLevelUnlockAndPauseAndLoadedAtTheNextStart()
	{
		Boot();
		// This is kept to show that the restart loads the daily challenge instead of generating a
		// new one.
		var generated = M.Game.dailyChallenge.lastGenerated;
		M.Economy.OnEconomyActionHappened("Everyday Gift");
		M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		M.Economy.ConfirmTransaction();
		M.Player.SetCar("Viper");
		M.Player.OpenCar();
		M.Player.SetCar("Bullet");
		// No quit follows, so the unlock itself must save everything above for the next Boot to
		// see it.
		M.Game.IncreaseMaxLevel();

		Boot();
		Assert.Equal(4600, M.Economy.money);
		Assert.Equal(2, M.Game.levelMax);
		Assert.True(M.Player.GetCarSettings("Viper").available);
		Assert.Equal(1, M.Player.GetCarSettings("Bullet").upgrades.speed);
		Assert.Equal(1, M.Economy.GetAction("Everyday Gift").level);
		// More than 1400 minutes must remain after claiming the gift, close to a full day.
		Assert.True(M.Economy.restTimeToEconomicValue("Everyday Gift").TotalMinutes > 1400);
		Assert.Equal(generated, M.Game.dailyChallenge.lastGenerated);

		var lastEnter = M.Data.lastEnter;
		GameHost.Click("Managers", "StartGame", "2");
		M.Player.SetCar("Viper");
		// No Quit comes before this Boot, so the current level and car must come from the save
		// made on pause.
		M.SendMessage("OnApplicationPause", true);
		Boot();
		Assert.Equal(2, M.Game.levelCurrent);
		Assert.Equal("Viper", M.Player.car);
		Assert.True(M.Data.lastEnter > lastEnter);
	}

	[Fact]
	public void BrokenMissingOrClearedSaveAndClearedPrefsStartAnew()
	{
		Boot();
		M.Economy.OnEconomyActionHappened("Everyday Gift");
		M.Game.IncreaseMaxLevel();
		string save = Path.Combine(dataPath, "Data.dat");
		// An unreadable save must make Boot fall back to the defaults: 5000 money and level 1.
		File.WriteAllText(save, "broken");
		Boot();
		Assert.Equal(5000, M.Data.moneyCurrent);
		Assert.Equal(1, M.Game.levelMax);

		// Russian is chosen so that the final English check proves ClearPlayerPrefs reset the
		// language.
		GameHost.Click("Managers", "Change", "Russian");
		M.Game.IncreaseMaxLevel();
		Application.Quit();
		Boot();
		Assert.Equal(2, M.Game.levelMax);
		M.Data.ClearPlayerSavings();
		M.Data.ClearPlayerPrefs();
		Assert.False(File.Exists(save));
		PlayerPrefs.Save(); // as the editor does at its exit
		Boot();
		Assert.Equal(5000, M.Data.moneyCurrent);
		Assert.Equal(1, M.Game.levelMax);
		Assert.Equal("English", M.Data.language);
		Assert.True(M.Game.FirstRun);
	}

	[Fact]
	public void SteeringTypeSetsTheCarSettingsAndIsKept()
	{
		Boot();
		// Each tuple gives the steering type and the expected accelerometer and steering-wheel
		// flags. Pedals keeps both false and is stored as Arrows.
		foreach (var (type, accelerometer, wheel) in new[] { ("Accelerometer", true, false), ("Arrows", false, false), ("Wheel", false, true), ("Pedals", false, false) })
		{
			GameHost.Click("Managers", "SetSteeringType", type);
			// The first pass checks the settings right after the click. The second pass checks
			// them again after a quit and a new boot.
			for (int run = 0; run < 2; run++)
			{
				Assert.Equal(accelerometer, RCC_Settings.Instance.useAccelerometerForSteering);
				Assert.Equal(wheel, RCC_Settings.Instance.useSteeringWheelForSteering);
				Assert.Equal(type == "Pedals" ? "Arrows" : type, M.Game.steeringType);
				Application.Quit();
				Boot();
			}
		}
	}

	[Fact]
	public void DailyChallengeIsRegeneratedOnlyWhenItsPeriodHasPassed()
	{
		Boot();
		var challenge = M.Game.dailyChallenge;
		challenge.win = true;
		// The challenge is marked won. 2.9 minutes must keep it and 3.1 minutes must replace it,
		// which places the period between those two values.
		challenge.lastGenerated = DateTime.Now.AddMinutes(-2.9);
		Assert.False(M.Game.AvailableDayChall);
		Assert.Same(challenge, M.Game.dailyChallenge);

		challenge.lastGenerated = DateTime.Now.AddMinutes(-3.1);
		Assert.True(M.Game.AvailableDayChall);
		Assert.NotSame(challenge, M.Game.dailyChallenge);
		// The new challenge must be the same object that Data holds, so it is saved with the rest
		// of the data.
		Assert.Same(M.Game.dailyChallenge, M.Data.dailyChallenge);
		Assert.True(DateTime.Now - M.Game.dailyChallenge.lastGenerated < TimeSpan.FromMinutes(1));
		Assert.Contains(M.Game.dailyChallenge.model, GameHost.Models);
	}

	[Fact]
	public void AudioVolumesMuteMusicSoundsAndCountdownPause()
	{
		Boot();
		// Full volume, 1, is shown as 0 dB, and -80 dB is the value used for muting.
		Assert.True(Printed("Mixer Volume Player Music: 0 dB"));
		M.Audio.PlayBackgroundMusic();
		Assert.StartsWith("Sound played: Background ", EngineHost.Lines.Last());

		GameHost.Click("Managers", "StartGame", "1");
		EngineHost.Run(0.2f);
		Assert.True(Printed("Sound played: Countdown (Countdown)"));
		GameHost.Click("GUI", "OnPauseButtonClicked");
		Assert.True(Printed("Sound paused: Countdown (Countdown)"));
		// Pausing during the countdown pauses its sound and mutes the game sound group.
		Assert.True(Printed("Mixer Volume Game Sound: -80 dB"));
		GameHost.Click("GUI", "OnPlayButtonClicked");
		Assert.True(Printed("Sound resumed: Countdown (Countdown)"));
		Assert.Equal("Mixer Volume Game Sound: 0 dB", EngineHost.Lines.Last(l => l.StartsWith("Mixer")));
		M.Audio.TurnOffGameMusic();
		Assert.Equal("Mixer Volume Game Music: -80 dB", EngineHost.Lines.Last());
		M.Audio.TurnOnGameMusic();
		Assert.Equal("Mixer Volume Game Music: 0 dB", EngineHost.Lines.Last());
		M.Audio.PLayWinMusic();
		Assert.Equal("Sound played: Win Music (Win)", EngineHost.Lines.Last());

		GameHost.Click("GUI", "OnMusicVolumeChanged", "0.0625");
		Assert.Equal("Mixer Volume Player Music: -40 dB", EngineHost.Lines.Last());
		Application.Quit();
		Boot();
		Assert.True(Printed("Mixer Volume Player Music: -40 dB"));
	}

	[Fact]
	public void AdsOfEachKindAndTheAutomaticAdAfterItsDelayWithAGap()
	{
		Boot();
		int rewarded = 0;
		Messenger.AddListener("REWARDED_VIDEO_SHOWN", () => rewarded++);
		M.Ads.showInterstitial();
		M.Ads.showSkippableVideo();
		M.Ads.ShowRewardedVideo();
		M.Ads.showNonSkipableVideo();
		// The rewarded and the non-skippable requests both log REWARDED_VIDEO, and the listener
		// counts both of them.
		Assert.Equal(new[] { "Ad shown: INTERSTITIAL [interstitial_button_click]", "Ad shown: SKIPPABLE_VIDEO [skippable_video_button_click]",
			"Ad shown: REWARDED_VIDEO", "Ad shown: REWARDED_VIDEO" }, EngineHost.Lines.Where(l => l.StartsWith("Ad")));
		Assert.Equal(2, rewarded);

		// With a delay of 2, no interstitial appears at 1.9 s and one appears by 2.1 s. The
		// request with delay 0 that comes right after it must not show a second one.
		M.Ads.ShowAdvertisement(2);
		EngineHost.Run(1.9f);
		Assert.False(Printed("Ad shown: INTERSTITIAL"));
		EngineHost.Run(0.2f);
		Assert.True(Printed("Ad shown: INTERSTITIAL"));
		M.Ads.ShowAdvertisement(0);
		EngineHost.Run(2f);
		Assert.Single(EngineHost.Lines, "Ad shown: INTERSTITIAL");

		// Boot(true) also starts the development run in the store-link test. Here it must show no
		// ad at all.
		Boot(true);
		M.Ads.ShowAdvertisement(0);
		EngineHost.Run(0.5f);
		Assert.DoesNotContain(EngineHost.Lines, l => l.StartsWith("Ad"));
	}

	[Fact]
	public void LanguageIsKeptAndTheGoWordFollowsIt()
	{
		Boot();
		GameHost.Click("Managers", "Change", "Russian");
		Application.Quit();
		Boot();
		Assert.Equal("Russian", LocalizationService.Instance.Localization);
		PlayLevel(2);
		// The countdown word follows the language that was restored from the saved choice.
		Assert.True(Printed("Text Countdown: СТАРТ"));
		Assert.False(Printed("Text Countdown: GO"));
	}

	[Fact]
	public void StoreLinksAreLoggedInDevelopmentAndOpenedInRelease()
	{
		Boot(true);
		GameHost.Click("Managers", "FreeGamesBtn");
		GameHost.Click("Managers", "RateUs");
		Assert.True(Printed("Log: Company name: Sample+Games"));
		Assert.True(Printed("Log: Bundle: com.samplegames.streetracing"));
		Assert.DoesNotContain(EngineHost.Lines, l => l.StartsWith("Open URL"));

		Boot();
		GameHost.Click("Managers", "FreeGamesBtn");
		GameHost.Click("Managers", "RateUs");
		Assert.True(Printed("Open URL: market://search?q=pub:Sample+Games"));
		Assert.True(Printed("Open URL: market://details?id=com.samplegames.streetracing"));
	}

	[Fact]
	public void MenuCameraGetsCullDistancesAndOrbitsTheShowroomCar()
	{
		Boot();
		var camera = GameObject.Find("Main Camera");
		// The layer cull distance must be 300 for each of the 32 layers.
		Assert.Equal(Enumerable.Repeat(300f, 32), camera.GetComponent<Camera>().layerCullDistances);
		var car = GameObject.Find("Showroom Car").transform.position;
		var before = camera.transform.position;
		EngineHost.Run(0.5f);
		var after = camera.transform.position;
		// The camera stays 10 units from the car, to three decimals, yet moves more than 5 units
		// in half a second, so it orbits the car.
		Assert.Equal(10f, Vector3.Distance(before, car), 3);
		Assert.Equal(10f, Vector3.Distance(after, car), 3);
		Assert.True(Vector3.Distance(before, after) > 5f);
	}

	[Fact]
	public void MissionTextIsTheCurrentMissions()
	{
		Boot();
		PlayLevel(3);
		Assert.Equal("Mission 3: reach the finish before the rival.", Controllers.Instance.Text.GetMissionText().textPart.Single());
	}

	[Fact]
	public void QuitSendsTheGameStateNumberToAnalytics()
	{
		Boot();
		PlayLevel(1);
		GameHost.Click("GUI", "OnPauseButtonClicked");
		Application.Quit();
		// Quitting while a level is paused reports screen number 8.
		Assert.True(Printed("Analytics: Quit Screen {Screen: 8}"));
	}
}
