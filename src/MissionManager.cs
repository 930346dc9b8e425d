/*
 * Runs a mission as a chain of submissions. Start picks the mission from the game mode and level,
 * then SetSubmission resets progress, toggles scene objects, spawns the bot and the player and
 * starts the countdown. The player's vehicle, and outside test mode the bot, is first left to
 * settle until every wheel touches ground and is then held still while the countdown flag is set.
 * When the countdown ends, control returns and SUBMISSION_WAS_SET is broadcast. ACTION_DONE
 * messages whose key matches the current submission add progress, and reaching the target moves to
 * the next submission or completes the mission.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Utility;


public class MissionManager : MonoBehaviour, IController
{
	/// <summary>
	/// In main mode bots are indexed by mission, so mission n uses bots[n-1]; daily challenges
	/// search this array by model instead.
	/// </summary>
	[SerializeField] Bot[] bots;
	/// <summary>
	/// Searched by level to find the characteristic for the main-mode bot.
	/// </summary>
	[SerializeField] BotCharacteristic[] botSettings;
	[SerializeField] Mission[] missions;
	GameObject botCurrent;

	/// <summary>
	/// Percentage (0 to 100) of the countdown already elapsed. It is kept across pauses so
	/// Countdown can resume where it stopped, and SetSubmission resets it to 0.
	/// </summary>
	float countDownComplete;
	/// <summary>
	/// Next number to broadcast as COUNTDOWN, starting from startCountdown and decreasing.
	/// </summary>
	int currentCountdown;
	/// <summary>
	/// True from the start of Countdown until it finishes. Pausing stops the coroutine but leaves
	/// this true, so StopRigidbody keeps holding the vehicles still during a pause.
	/// </summary>
	bool countdown;
	Coroutine countdownCoroutine;
	/// <summary>
	/// Seconds the whole countdown lasts; the COUNTDOWN numbers are spread evenly over it.
	/// </summary>
	public float countdownDuration = 4.048f;
	int startCountdown = 3;
	public enum MissionType
	{
		Excavator,
		Truck,
		CraneAuto,
		ConcreteMixer,
		TruckTrailer,
		PileDriver,
		CraneTower,
		ConcretePump
	}

	public Mission missionCurrent{ get; private set; }

	public SubMission submissionCurrent{ get; private set; }

	public int missionIndexCurrent{ get; private set; }

	public int submissionIndexCurrent{ get; private set; }

	public int progressOnSubmission{ get; private set; }

	public MissionType missionType{ get; private set; }

	void OnDestroy ()
	{
		Unsubscribe ();
	}

	public void Initialize ()
	{
		Subscribe ();
	}

	void Start ()
	{
		SetMission();
		SetSubmission ();
	}

	// Subscribe to all the events
	void Subscribe ()
	{
		// Listeners are added only when Initialize is called and removed in OnDestroy; each
		// AddListener here has a matching RemoveListener.
		Messenger<string, int>.AddListener ("ACTION_DONE", OnActionDone);
		Messenger.AddListener ("MOVE_NEXT_LEVEL", OnMoveNextLevel);
		Messenger.AddListener ("LOSE_TRIGGER_IS_REACHED", OnLoseTriggerIsReached);
		Messenger.AddListener ("PAUSE_CLICKED", OnPauseClicked);
		Messenger.AddListener ("PLAY_CLICKED", OnPlayClicked);
	}

	// Unsubscribe from all the events
	void Unsubscribe ()
	{
		Messenger<string, int>.RemoveListener ("ACTION_DONE", OnActionDone);
		Messenger.RemoveListener ("MOVE_NEXT_LEVEL", OnMoveNextLevel);
		Messenger.RemoveListener ("LOSE_TRIGGER_IS_REACHED", OnLoseTriggerIsReached);
		Messenger.RemoveListener ("PAUSE_CLICKED", OnPauseClicked);
		Messenger.RemoveListener ("PLAY_CLICKED", OnPlayClicked);
	}

	void OnPauseClicked ()
	{
		// Stopping the coroutine freezes the countdown at the percentage stored in
		// countDownComplete. The countdown audio is paused only if the countdown had not already
		// finished.
		if (countdownCoroutine != null)
			StopCoroutine (countdownCoroutine);
		if (countDownComplete < 100f) 
		{
           		 Managers.Instance.Audio.PauseCountdown ();
       		}
	}

	void OnPlayClicked ()
	{
		if (countDownComplete < 100f) 
		{
			// A fresh coroutine resumes from countDownComplete, because Countdown rebuilds its
			// timer from that percentage.
			countdownCoroutine = StartCoroutine (Countdown ());
		}
	}

	//Set local values for current mission;
	//this values should come from Game Manager & Mission Manager
	void SetMission ()
	{
		submissionIndexCurrent = 0;
		// Main mode plays the current level, and any other mode uses the daily challenge's mission
		// level. Test mode overrides both with mission 0.
		missionIndexCurrent = Managers.Instance.Game.playMode == "PLAY_MAIN" ? Managers.Instance.Game.levelCurrent : Managers.Instance.Game.dailyChallenge.missionLevel;
		if(Managers.Instance.Game.test)
			missionIndexCurrent = 0;
		missionCurrent = missions [missionIndexCurrent];
		// Every mission starts at its first submission.
		submissionCurrent = missionCurrent.submissions [submissionIndexCurrent];
		Managers.Instance.Ads.ShowAdvertisement (0.0f);
		Messenger<int>.Broadcast ("MISSION_WAS_SET", missionIndexCurrent,MessengerMode.DONT_REQUIRE_LISTENER);
	}

	// set local values for current submission
	void SetSubmission ()
	{
		// Progress and countdown state are reset before the countdown coroutine starts. The bot
		// and the player are spawned before MakeKinematic reads their components.
		progressOnSubmission = 0;
		// Each submission counts down from the start.
		currentCountdown = startCountdown;
		countDownComplete = 0;
		SubMissionObjectsAtStart ();
		SpawnBot (submissionCurrent.positionStartBot);
		Controllers.Instance.Player.Spawn (submissionCurrent.positionStartPlayer);
	
		countdownCoroutine = StartCoroutine(Countdown());
		// Outside test mode the bot is held as well; in test mode only the player waits for the
		// countdown.
		StartCoroutine(MakeKinematic(Controllers.Instance.Player.player));
		if (!Managers.Instance.Game.test)
			StartCoroutine (MakeKinematic (botCurrent));
	}

	IEnumerator StopRigidbody (Rigidbody car)
	{
		// AI driving is turned off while the vehicle is held. After every physics step its
		// velocities are zeroed and the body is put to sleep until the countdown flag clears. Then
		// the AI and control are restored.
		RCC_AICarController ai = car.GetComponent<RCC_AICarController> ();
		if (ai != null)
			ai.enabled = false;
		while (countdown) {
			yield return new WaitForFixedUpdate ();
			car.velocity = Vector3.zero;
			car.angularVelocity = Vector3.zero;
			car.Sleep ();
		}
		if (ai != null) {
			ai.enabled = true;
			if (missionIndexCurrent == 9)
				ai.nextWaypointPassRadius = 20;
		}
		car.GetComponent<RCC_CarControllerV3> ().canControl = true;
	}

	IEnumerator MakeKinematic (GameObject car)
	{
		// Control is removed at once, and the vehicle stays under physics until every wheel
		// collider, inactive ones included, reports grounded. Only then is it frozen by
		// StopRigidbody. With no wheel colliders the loop ends after one frame, because 0 equals
		// 0.
		car.GetComponent<RCC_CarControllerV3> ().canControl = false;
		int wheelsOnGround;
		RCC_WheelCollider[] allWheelColliders = car.GetComponentsInChildren<RCC_WheelCollider> (true);
		do{
			wheelsOnGround = 0;
			for(int j = 0; j < allWheelColliders.Length; j++)
			{
				if(allWheelColliders[j].isGrounded)
				{
					wheelsOnGround++;
				}
			}
			yield return null;
		}while(wheelsOnGround != allWheelColliders.Length);

		StartCoroutine(StopRigidbody(car.GetComponent<Rigidbody>()));
	}

	IEnumerator Countdown ()
	{
		countdown = true;

		//Making countdownDuration percentage;
		Managers.Instance.Audio.PlayCountdown ();
		// Rebuilds the elapsed seconds from the saved percentage. With the default duration of
		// 4.048 and 50% complete, timer starts at 2.024.
		float timer = countdownDuration * countDownComplete / 100f;
		while (countDownComplete < 100f) {
			yield return null;
			timer += Time.deltaTime;
			countDownComplete = (timer / countdownDuration) * 100f;
			// Number k is broadcast once timer passes (startCountdown - k) * duration /
			// (startCountdown + 1). With 3 and 4.048 that sends 3 on the first frame, 2 after
			// 1.012 s, 1 after 2.024 s and 0 after 3.036 s. At most one number is sent per frame.
			if (((startCountdown - currentCountdown) * (countdownDuration / (startCountdown + 1))) < timer) {
				Messenger<int>.Broadcast ("COUNTDOWN", currentCountdown, MessengerMode.DONT_REQUIRE_LISTENER);
				currentCountdown--;
			
			}
		}
		// Clearing the flag releases StopRigidbody, which gives control back to the vehicles.
		countdown = false;
		Messenger<int>.Broadcast ("SUBMISSION_WAS_SET", submissionIndexCurrent,MessengerMode.DONT_REQUIRE_LISTENER);

		yield break;
	}

	void SpawnBot (Transform botStart)
	{
		// A submission without a bot start position spawns no bot.
		if (botStart == null)
			return;

		RCC_AIWaypointsContainer waypoints = FindObjectOfType (typeof(RCC_AIWaypointsContainer)) as RCC_AIWaypointsContainer;
		// The first AI waypoints container found in the scene gets this submission's waypoints,
		// reversed when the submission sets reverseWaypoints.
		waypoints.waypoints = missionCurrent.submissions [submissionIndexCurrent].waypoints;
		if (missionCurrent.submissions [submissionIndexCurrent].reverseWaypoints)
			waypoints.waypoints.Reverse ();

		GameObject botInstance;
		CarCharacteristics characteristic;
		string name;
		switch (Managers.Instance.Game.playMode) {
		case "PLAY_DAILY_CHALLENGE":
				botInstance = System.Array.Find<Bot> (bots, x => x.model == Managers.Instance.Game.dailyChallenge.model).prefab;

				// The daily-challenge bot uses the characteristic stored for the challenge's
				// player as its base. It adds botOffset upgrade steps to acceleration, steering
				// and speed, and none to nitro or brakes.
				characteristic = Managers.Instance.Player.CalculateCarCharacteristic (Managers.Instance.Game.dailyChallenge.model,
				Managers.Instance.Game.dailyChallenge.player.ToCarCharacteristic (),
				new CarUpgrades ()
			{
					acceleration = Managers.Instance.Game.dailyChallenge.botOffset,
					steering = Managers.Instance.Game.dailyChallenge.botOffset,
					speed = Managers.Instance.Game.dailyChallenge.botOffset, 
					nitro = 0, 
					brakes = 0 
			});
				name = "AI Daily challenge " + Managers.Instance.Game.dailyChallenge.model;
	            break;
	
	        default:
			// Mission n uses bots[n-1], and its characteristic is the botSettings entry with the
			// same level.
			botInstance = bots [missionIndexCurrent - 1].prefab;
			characteristic = System.Array.Find<BotCharacteristic> (botSettings, x => x.level == bots [missionIndexCurrent - 1].level).characteristic;
			name = "AI " + bots [missionIndexCurrent - 1].model + " " + bots [missionIndexCurrent - 1].level;
	            break;
    }

		botCurrent = Instantiate (botInstance, botStart.position, botStart.rotation);
		RCC_CarControllerV3 botController = botCurrent.GetComponent<RCC_CarControllerV3> ();

		// Only the .min of each range is applied to the controller.
		botController.engineTorque = characteristic.maximumEngineTorque.min;
		botController.maxspeed = characteristic.maximumSpeed.min;
		botController.NoSConsumption = characteristic.nosConsumption.min;
		botController.NoSMultiplier = characteristic.nosMultiplier.min;
		botController.brake = characteristic.maximumBrakeTorque.min;
		botController.highspeedsteerAngle = characteristic.steerXAngle.min;
		botController.highspeedsteerAngleAtspeed = characteristic.XSpeed.min;

		botController.totalGears = characteristic.gearsCount;
		botController.gearShiftingDelay = characteristic.gearShiftingDelay;
		botController.steeringHelper = characteristic.steeringHelper;
		botController.steerHelperStrength = characteristic.steeringHelperStrength;
		botController.useTurbo = characteristic.useTurbo;
		botController.useNOS = true;
		botController.downForce = 400f;
		
		botCurrent.name = name;
		botCurrent.tag = "Bot";
		botCurrent.AddComponent<PlayerLayer> ();

		FollowTarget[] targets = FindObjectsOfType<FollowTarget> ();

		// The camera-follow component tagged Bot is pointed at the new bot.
		FollowTarget targetBot = System.Array.Find<UnityStandardAssets.Utility.FollowTarget> (targets, x => x.CompareTag ("Bot"));
		targetBot.target = botCurrent.transform;
	}

	void CalculateCharacteristic ()
	{
		
	}

	void ApplyCharacteristic ()
	{
		
	}

	void SendFps()
	{
		// FPS is reported only from level 1.
		if (Managers.Instance.Game.levelCurrent == 1)
			Messenger.Broadcast("SEND_FPS", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	//Called when finished all submissions
	public void MissionCompleted ()
	{
		SendFps();
		Managers.Instance.Game.Pause ();
		Managers.Instance.Audio.TurnOffGameSound();
		Managers.Instance.Audio.StopBackGroundMusic();
		Managers.Instance.Audio.PLayWinMusic();
		// The reward sent with MISSION_WIN is read before the economy action is recorded.
		int winReward = 0;
		switch (Managers.Instance.Game.playMode) {
	    	case "PLAY_DAILY_CHALLENGE":
				winReward = Managers.Instance.Economy.GetActionSum ("Daily Challenge");
				Managers.Instance.Game.WinDailyChallenge ();
        			Managers.Instance.Economy.OnEconomyActionHappened ("Daily Challenge");
        			break;
    		default:
				winReward = Managers.Instance.Economy.GetActionSum ("Level Completed " + missionIndexCurrent.ToString());
				Managers.Instance.Economy.OnEconomyActionHappened ("Level Completed " + missionIndexCurrent.ToString ());
				// In main mode, finishing the highest unlocked level unlocks the next one, as long
				// as levelMax is below LevelCount.
				if (Managers.Instance.Game.levelCurrent == Managers.Instance.Game.levelMax) {
					if (Managers.Instance.Game.levelMax < Managers.Instance.Game.LevelCount) 
					{
						Managers.Instance.Game.IncreaseMaxLevel();
					}
				}
				break;
			}

		Messenger<int>.Broadcast ("MISSION_WIN",winReward, MessengerMode.DONT_REQUIRE_LISTENER);
		Managers.Instance.Ads.ShowAdvertisement (2);
	}

	//Called when lose
	public void MissionLose ()
	{
		SendFps();
		Managers.Instance.Audio.StopBackGroundMusic();
		Managers.Instance.Audio.TurnOffGameSound();
		Managers.Instance.Audio.PlayFailMusic();
		Managers.Instance.Game.Pause ();
		Messenger.Broadcast ("MISSION_LOSE",MessengerMode.DONT_REQUIRE_LISTENER);
		Managers.Instance.Ads.ShowAdvertisement (2);
	}

	public void OnMoveNextLevel ()
	{
		// Advances while the index is below levelMax. From the highest unlocked level it resets
		// the current level instead.
		if (missionIndexCurrent < Managers.Instance.Game.levelMax) {
						missionIndexCurrent++;
						Managers.Instance.Game.SetLevelCurrent (missionIndexCurrent);
		} else
			Managers.Instance.Game.ResetLevelCurrent();
	}

	public void ChangeMissionProgress (int param)
	{
		progressOnSubmission = progressOnSubmission + param;
		if (Debug.isDebugBuild) {
			Debug.Log (
				"Current Mission: " + (submissionIndexCurrent + 1).ToString () + "/" +
				missionCurrent.submissions.Length.ToString () + "\nProgress: " +
				progressOnSubmission.ToString () + "/" +
				submissionCurrent.progressToFinish.ToString ());
	    	}
		// Completion is tested with equality, so the running sum must land exactly on
		// progressToFinish; for example, a target of 3 reached in steps of 1 completes on the
		// third call. Finish objects are toggled first. Then the mission either completes or sets
		// up the next submission, which respawns the vehicles and restarts the countdown.
		if (progressOnSubmission == submissionCurrent.progressToFinish) {
			SubMissionObjectsAtFinish();
			if (submissionIndexCurrent == (missionCurrent.submissions.Length - 1)) {
				MissionCompleted ();
			
			} else {
				//StartSubmission
				submissionIndexCurrent++;
				submissionCurrent = missionCurrent.submissions [submissionIndexCurrent];
				SetSubmission ();
			}
		}
}

	// Called when checking actions
	void OnActionDone (string key, int value)
	{
		// Actions reported under any other key are ignored.
		if (submissionCurrent.key == key) {
			ChangeMissionProgress (value);
		}
	}

	// Called when lose trigger is reached
	void OnLoseTriggerIsReached ()
	{
		MissionLose ();
	}

	void SubMissionObjectsAtStart ()
	{
		// Deactivation runs before activation, so an object listed in both ends up active.
		SetObjects (submissionCurrent.startObjectsToDeactivate, false);
		SetObjects (submissionCurrent.startObjectsToActivate, true);
	}

	void SubMissionObjectsAtFinish ()
	{
		SetObjects (submissionCurrent.finishObjectsToDeactivate, false);
		SetObjects (submissionCurrent.finishObjectsToActivate, true);
	}

	void SetObjects (GameObject[] gameobjects, bool enable)
	{
		// Null entries are skipped.
		for (int i = 0; i < gameobjects.Length; i++) {
		    if (gameobjects[i] != null) {
				gameobjects [i].SetActive (enable);
		    }
		}
	}

	public void CagroCrashed ()
	{
		// Only forwards CARGO_CRASH; listeners decide what follows.
		Messenger.Broadcast ("CARGO_CRASH",MessengerMode.DONT_REQUIRE_LISTENER);
	}

}
