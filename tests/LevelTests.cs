/*
 * Plays levels through the host and checks the flow from StartGame through the Loading scene into
 * Game. It covers the countdown that holds the cars, mission progress, wins and losses, rewards
 * and saving, and the daily challenge. Heard is also used by the GUI tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Collects every int broadcast under message from this point on. Nothing here removes the
	/// listener, so later broadcasts keep filling the list the caller holds.
	/// </summary>
	internal static List<int> Heard(string message)
	{
		var values = new List<int>();
		Messenger<int>.AddListener(message, values.Add);
		return values;
	}

	/// <summary>Mission 1 as the host plays it: finish, the second submission's countdown, finish.</summary>
	internal static void WinMissionOne()
	{
		GameHost.Trigger("Finish", "OnTriggerEnter");
		EngineHost.Run(6f);
		GameHost.Trigger("Finish", "OnTriggerEnter");
	}

	static RCC_CarControllerV3 Car(GameObject car)
	{
		return car.GetComponent<RCC_CarControllerV3>();
	}

	[Fact]
	public void StartGameGoesThroughLoadingAndRestartAndMenuReloadTheirScenes()
	{
		Boot();
		var progress = new List<float>();
		Messenger<float>.AddListener("LOADING_PROGRESS", progress.Add);
		// On the first frame after StartGame the Loading scene and state are already showing.
		// Within a second the Game scene holds mission 3, after reporting rising progress that
		// ends at 1.
		GameHost.Click("Managers", "StartGame", "3");
		EngineHost.RunFrame();
		Assert.Equal("Loading", EngineHost.sceneName);
		Assert.Equal(GameStates.LoadingScreen, M.Game.state);
		EngineHost.Run(1f);
		Assert.Equal("Game", EngineHost.sceneName);
		Assert.Equal(3, Controllers.Instance.Missions.missionIndexCurrent);
		Assert.True(progress.Count > 2);
		Assert.Equal(progress.OrderBy(p => p), progress);
		Assert.Equal(1f, progress.Last());

		GameHost.Click("GUI", "OnPauseButtonClicked");
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Lines.Clear();
		// Restart goes through Loading again before reloading Game at the same mission, and it
		// sets the time scale back to 1 after the pause.
		GameHost.Click("GUI", "OnRestartButtonClicked");
		Assert.Equal(GameStates.LoadingScreen, M.Game.state);
		EngineHost.Run(1f);
		Assert.Equal(new[] { "Scene loaded: Loading", "Scene loaded: Game" }, EngineHost.Lines.Where(l => l.StartsWith("Scene loaded")));
		Assert.Equal(3, Controllers.Instance.Missions.missionIndexCurrent);
		Assert.Equal(1f, Time.timeScale);

		GameHost.Click("GUI", "OnMenuButtonClicked");
		EngineHost.Run(1f);
		Assert.Equal("Menu", EngineHost.sceneName);
	}

	[Fact]
	public void CountdownHoldsTheCarsAndPauseStopsItAndPlayResumesItWhereItStopped()
	{
		Boot();
		var counts = Heard("COUNTDOWN");
		var navigations = Heard("SUBMISSION_WAS_SET");
		GameHost.Click("Managers", "StartGame", "1");
		// Frames run until the countdown has broadcast 2. The 300-frame cap ends the loop if that
		// broadcast never comes, instead of hanging.
		for (int i = 0; i < 300 && !counts.Contains(2); i++)
			EngineHost.RunFrame();
		var player = Car(Controllers.Instance.Player.player);
		var bot = Car(GameObject.Find("AI Bullet 1"));
		Assert.False(player.canControl);
		Assert.False(bot.canControl);
		Assert.Equal("Text Countdown: 2", EngineHost.Lines.Last(l => l.StartsWith("Text Countdown")));

		// Three paused seconds add no count. Then 1.1 seconds of play add 1, so the countdown
		// resumes where it stopped. The cars stay locked until it reaches -1 and shows GO.
		GameHost.Click("GUI", "OnPauseButtonClicked");
		EngineHost.Run(3f);
		Assert.Equal(new[] { 3, 2 }, counts);
		GameHost.Click("GUI", "OnPlayButtonClicked");
		EngineHost.Run(1.1f);
		Assert.Equal(new[] { 3, 2, 1 }, counts);
		Assert.False(player.canControl);
		EngineHost.Run(2f);
		Assert.Equal(new[] { 3, 2, 1, 0, -1 }, counts);
		Assert.Single(navigations);
		Assert.True(Printed("Text Countdown: GO"));
		Assert.True(player.canControl);
		Assert.True(bot.canControl);
		Assert.True(GameObject.Find("AI Bullet 1").GetComponent<RCC_AICarController>().enabled);
	}

	[Fact]
	public void MissionOneIsWonAfterBothSubmissionsAndPaysUnlocksSavesAndGoesToTheNextLevel()
	{
		Boot();
		PlayLevel(1);
		var counts = Heard("COUNTDOWN");
		// The first finish moves to submission 1 and places the player at (0, 0, 200) without a
		// win. The countdown then runs again, so its sound has played twice in all.
		GameHost.Trigger("Finish", "OnTriggerEnter");
		var missions = Controllers.Instance.Missions;
		Assert.Equal(1, missions.submissionIndexCurrent);
		Assert.Equal(new Vector3(0f, 0f, 200f), Controllers.Instance.Player.player.transform.position);
		Assert.False(Printed("Shown: Win Main"));
		EngineHost.Run(6f);
		Assert.Equal(new[] { 3, 2, 1, 0, -1 }, counts);
		Assert.Equal(2, EngineHost.Lines.Count(l => l == "Sound played: Countdown (Countdown)"));
		Assert.True(Car(Controllers.Instance.Player.player).canControl);
		GameHost.Trigger("Finish", "OnTriggerEnter");

		// The second finish pays 500, unlocks level 2, shows the win screen with its music and
		// stops time.
		Assert.Equal(5500, M.Economy.money);
		Assert.Equal(2, M.Game.levelMax);
		Assert.True(Printed("Text Reward Main: 500"));
		Assert.True(Printed("Shown: Win Main"));
		Assert.True(Printed("Sound played: Win Music (Win)"));
		Assert.False(Printed("Shown: Lose"));
		Assert.NotNull(GameObject.Find("Next Level"));
		Assert.Equal(0f, Time.timeScale);

		// Next Level starts level 2 with its own bot. A fresh Boot then reads levelMax and money
		// back from the save.
		GameHost.Click("GUI", "OnNextLevelButtonClicked");
		EngineHost.Run(6f);
		Assert.Equal(2, M.Game.levelCurrent);
		Assert.Equal(2, Controllers.Instance.Missions.missionIndexCurrent);
		Assert.NotNull(GameObject.Find("AI Thunder 2"));

		Boot();
		Assert.Equal(2, M.Game.levelMax);
		Assert.Equal(5500, M.Economy.money);
	}

	[Fact]
	public void BotAtTheFinishLosesWithoutCountingAsProgress()
	{
		Boot();
		PlayLevel(1);
		// The bot reaching the finish loses the level: no submission progress, the lose screen and
		// music, the HUD hidden, time stopped, and nothing paid or unlocked.
		GameHost.Trigger("Finish", "OnTriggerEnter", "Bot");
		Assert.Equal(0, Controllers.Instance.Missions.submissionIndexCurrent);
		Assert.Equal(0, Controllers.Instance.Missions.progressOnSubmission);
		Assert.True(Printed("Shown: Lose"));
		Assert.True(Printed("Sound played: Fail Music (Fail)"));
		Assert.True(Printed("HUD alpha: 0"));
		Assert.False(Printed("Shown: Win Main"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(5000, M.Economy.money);
		Assert.Equal(1, M.Game.levelMax);
	}

	[Fact]
	public void DailyChallengePlaysItsLevelAgainstItsOwnBotAndPaysItsReward()
	{
		Boot();
		var challenge = M.Game.dailyChallenge;
		M.Game.StartDailyChallenge();
		EngineHost.Run(6f);
		Assert.Equal(challenge.missionLevel, Controllers.Instance.Missions.missionIndexCurrent);
		var bot = Car(GameObject.Find("AI Daily challenge " + challenge.model));
		int offset = challenge.botOffset;
		// The challenge's bot takes its stats from the challenge's player characteristic, with
		// acceleration, steering and speed each raised by botOffset. Each stat is compared against
		// the minimum of its range.
		var expected = M.Player.CalculateCarCharacteristic(challenge.model, challenge.player.ToCarCharacteristic(),
			new CarUpgrades { acceleration = offset, steering = offset, speed = offset });
		Assert.Equal(expected.maximumSpeed.min, bot.maxspeed);
		Assert.Equal(expected.maximumEngineTorque.min, bot.engineTorque);
		Assert.Equal(expected.steerXAngle.min, bot.highspeedsteerAngle);
		Assert.Equal(expected.maximumBrakeTorque.min, bot.brake);
		Assert.Equal(expected.nosConsumption.min, bot.NoSConsumption);

		// Pause and play keep the daily-challenge state rather than switching to main play.
		GameHost.Click("GUI", "OnPauseButtonClicked");
		GameHost.Click("GUI", "OnPlayButtonClicked");
		Assert.Equal(GameStates.GamePlayDaylyChallenge, M.Game.state);
		// Winning pays 10 (5000 to 5010), marks the challenge as won, shows its own win screen and
		// leaves levelMax at 1.
		WinMissionOne();
		Assert.Equal(5010, M.Economy.money);
		Assert.True(M.Game.dailyChallenge.win);
		Assert.True(Printed("Shown: Win Daily Challenge"));
		Assert.True(Printed("Text Reward Daily Challenge: 10"));
		Assert.False(Printed("Shown: Win Main"));
		Assert.Equal(1, M.Game.levelMax);
	}
}
