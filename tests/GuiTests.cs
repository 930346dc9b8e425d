/*
 * Presses in-game GUI buttons and fires triggers through GameHost, then checks the effects on game
 * state, time scale, the HUD and scene objects. It covers pause and settings, the last level's win
 * screen and unlock rule, the mission target and its arrow, and which camera draws a nearby bot.
 * Each test boots and enters a level first.
 */
using UnityEngine;
using Xunit;

public class GuiTests : GameTest
{
	[Fact]
	public void PauseSettingsPlayAndCameraButtonsDriveTheGame()
	{
		Boot();
		PlayLevel(1);
		var counts = LevelTests.Heard("COUNTDOWN");
		var navigations = LevelTests.Heard("SUBMISSION_WAS_SET");
		var hud = GameObject.Find("HUD").GetComponent<CanvasGroup>();
		// Pausing stops time and hides the HUD. Settings open from the pause state, and closing
		// them goes back to pause, not to play.
		GameHost.Click("GUI", "OnPauseButtonClicked");
		Assert.Equal(GameStates.GamePause, M.Game.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, hud.alpha);
		Assert.NotNull(GameObject.Find("Pause"));
		GameHost.Click("GUI", "OnSettingsButtonClicked");
		Assert.Equal(GameStates.GameSettings, M.Game.state);
		Assert.NotNull(GameObject.Find("Settings"));
		GameHost.Click("GUI", "OnCloseSettingsButtonClicked");
		Assert.Equal(GameStates.GamePause, M.Game.state);
		Assert.Null(GameObject.Find("Settings"));

		// Play restores time and the HUD. PlayLevel has already run past the countdown, so five
		// more seconds bring no countdown and no new submission.
		GameHost.Click("GUI", "OnPlayButtonClicked");
		Assert.Equal(GameStates.GamePlayMain, M.Game.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, hud.alpha);
		Assert.Null(GameObject.Find("Pause"));
		EngineHost.Run(5f);
		Assert.Empty(counts);
		Assert.Empty(navigations);

		var camera = Object.FindObjectOfType<RCC_Camera>();
		// Two clicks switch the camera to FPS and then to WHEEL.
		GameHost.Click("GUI", "OnCameraButtonClicked");
		Assert.Equal(RCC_Camera.CameraMode.FPS, camera.cameraMode);
		GameHost.Click("GUI", "OnCameraButtonClicked");
		Assert.Equal(RCC_Camera.CameraMode.WHEEL, camera.cameraMode);
	}

	[Fact]
	public void LastLevelWinHidesNextLevelAndALowerMaxLevelStaysLocked()
	{
		Boot();
		PlayLevel(9);
		// The bots' waypoint pass radius depends on the level: 20 on level 9 and 40 on level 10.
		Assert.Equal(20f, GameObject.Find("AI Viper 9").GetComponent<RCC_AICarController>().nextWaypointPassRadius);
		PlayLevel(10);
		Assert.Equal(40f, GameObject.Find("AI Bullet 10").GetComponent<RCC_AICarController>().nextWaypointPassRadius);
		// Level 10 shows no Next Level button. Its 1400 reward takes money to 6400, and winning it
		// while levelMax is 1 leaves levelMax at 1.
		GameHost.Trigger("Finish", "OnTriggerEnter");
		Assert.NotNull(GameObject.Find("Win Main"));
		Assert.Null(GameObject.Find("Next Level"));
		Assert.True(Printed("Text Reward Main: 1400"));
		Assert.Equal(6400, M.Economy.money);
		Assert.Equal(1, M.Game.levelMax);
	}

	[Fact]
	public void TargetGoesToEachFinishAfterItsCountdownAndHidesTheArrowWhileThePlayerIsInside()
	{
		Boot();
		// The target stays at the origin during the countdown. A Checkpoint added then is where
		// the target goes once the countdown is over, 6 seconds in.
		GameHost.Click("Managers", "StartGame", "1");
		EngineHost.Run(2f);
		var target = GameObject.Find("Target").transform;
		var arrow = GameObject.Find("Arrow");
		Assert.Equal(Vector3.zero, target.position);
		var checkpoint = new GameObject("Checkpoint");
		checkpoint.AddComponent<Checkpoint>();
		checkpoint.transform.position = new Vector3(0f, 0f, 100f);
		EngineHost.Run(4f);
		Assert.Equal(new Vector3(0f, 0f, 100f), target.position);
		// Entering checkpoint 0 and hiding it sends the target on to the finish at (0, 0, 200),
		// and the arrow is pitched 60 degrees.
		Messenger<int>.Broadcast("CHECKPOINT_ENTERED", 0);
		checkpoint.SetActive(false);
		Assert.Equal(new Vector3(0f, 0f, 200f), target.position);
		Assert.Equal(60f, arrow.transform.eulerAngles.x, 1);

		// A trigger from the bot leaves the arrow shown. Only the player's entry hides it, and the
		// player's exit shows it again.
		GameHost.Trigger("Target", "OnTriggerEnter", "Bot");
		Assert.True(arrow.activeSelf);
		GameHost.Trigger("Target", "OnTriggerEnter");
		Assert.False(arrow.activeSelf);
		GameHost.Trigger("Target", "OnTriggerExit");
		Assert.True(arrow.activeSelf);

		// After the finish and the next submission's 6-second countdown, the target moves to (200,
		// 0, 200) and the arrow's yaw is 45 degrees.
		GameHost.Trigger("Finish", "OnTriggerEnter");
		EngineHost.Run(6f);
		Assert.Equal(new Vector3(200f, 0f, 200f), target.position);
		Assert.Equal(45f, arrow.transform.eulerAngles.y, 1);

		// In test mode, level 0 starts at mission index 0 and has no target or arrow.
		M.Game.test = true;
		PlayLevel(0);
		Assert.Equal(0, Controllers.Instance.Missions.missionIndexCurrent);
		Assert.Null(GameObject.Find("Target"));
		Assert.Null(GameObject.Find("Arrow"));
	}

	[Fact]
	public void BotWithin20OfThePlayerMovesFromTheMainCameraToThePlayerCamera()
	{
		Boot();
		PlayLevel(1);
		var bot = GameObject.Find("AI Bullet 1").transform;
		var world = GameObject.Find("Main Camera").GetComponent<Camera>();
		var near = GameObject.Find("Player Camera").GetComponent<Camera>();
		// Layer bit 31 is the one moved between cameras. At the start the main camera lacks it,
		// and a bot 21 units away puts it back, giving a mask of -1.
		const int bit = 1 << 31;
		Assert.Equal(~bit, world.cullingMask);
		bot.position = new Vector3(0f, 0f, 21f);
		EngineHost.RunFrame();
		Assert.Equal(-1, world.cullingMask);

		// Mask 1 marks the player camera's other bits, which must survive. At 19 units the bot's
		// bit is added to the player camera and taken from the main camera; at 21 both masks
		// return to before.
		near.cullingMask = 1;
		bot.position = new Vector3(0f, 0f, 19f);
		EngineHost.RunFrame();
		Assert.Equal(1 | bit, near.cullingMask);
		Assert.Equal(~bit, world.cullingMask);
		bot.position = new Vector3(0f, 0f, 21f);
		EngineHost.RunFrame();
		Assert.Equal(1, near.cullingMask);
		Assert.Equal(-1, world.cullingMask);
	}
}
