/*
 * Builds the whole game in code for a console host, then drives it from typed commands. Start
 * builds the Managers prefab once, gives it to the three scene builders that RegisterScenes
 * stores, and loads Menu; each builder first adds a LoaderManagers holding that same prefab.
 * BuildGame creates player and bot car prefabs, the Controllers object with its mission, player
 * and text components, the GUI tree, the cameras and the finish trigger, and fills non-public
 * serialized fields through Set. Command splits a line and sends wait to EngineHost.Run, click to
 * Click and enter or exit to Trigger; Click and Trigger both reach objects by name through Find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Does the engine's part for the game's scripts: builds the Managers prefab and the scenes Menu,
/// Loading and Game in code (the scenes are not written as files), and runs the typed commands.
/// </summary>
public static class GameHost
{
	/// <summary>
	/// Order matters here. Bot level n uses Models[(n - 1) % 3], so levels 1, 4, 7 and 10 race a
	/// Bullet. Player car prefabs are named by these strings, and ControllerPlayer.Spawn finds them
	/// by those names.
	/// </summary>
	public static readonly string[] Models = { "Bullet", "Thunder", "Viper" };
	/// <summary>
	/// Sizes the mission tables. Missions gets Levels + 1 entries (indices 0 to 10), while bots,
	/// botSettings and mission texts get one entry per level from 1 to 10.
	/// </summary>
	public const int Levels = 10;

	/// <summary>Sets the build's facts, builds the prefab, registers the scenes and loads Menu.</summary>
	public static void Start(bool development)
	{
		Application.bundleIdentifier = "com.samplegames.streetracing";
		Debug.isDebugBuild = development;
		// The prefab must exist before RegisterScenes, because every scene builder closes over it.
		// Menu is loaded only after all three scene names are registered.
		GameObject managers = EngineHost.BuildAsset(BuildManagersPrefab);
		RegisterScenes(managers);
		EngineHost.LoadScene("Menu");
	}

	/// <summary>
	/// Puts every manager on one GameObject and points the Managers component's fields at its
	/// sibling components; this is how scripts such as ControllerPlayer reach them through
	/// Managers.Instance.
	/// </summary>
	public static GameObject BuildManagersPrefab()
	{
		var prefab = new GameObject("Managers");
		var managers = prefab.AddComponent<Managers>();
		managers.Data = prefab.AddComponent<DataManager>();
		managers.Game = prefab.AddComponent<GameManager>();
		managers.Audio = prefab.AddComponent<AudioManager>();
		managers.Ads = prefab.AddComponent<AdsManager>();
		managers.Language = prefab.AddComponent<LanguageManager>();
		managers.URL = prefab.AddComponent<ManagerURL>();
		managers.Player = prefab.AddComponent<PlayerManager>();
		managers.Economy = prefab.AddComponent<ManagerEconomy>();

		// Fills GameManager's serialized dailyChallengeCharacteristic with a speed range of 190 to
		// 240, against the bots' 175 to 230 across ten levels. Every other range is as in
		// Characteristic.
		Set(managers.Game, "dailyChallengeCharacteristic", Characteristic(190f, 240f));

		var audio = managers.Audio;
		audio.winMusic = Clip("Win Music");
		audio.failMusic = Clip("Fail Music");
		audio.countdownClip = Clip("Countdown");
		audio.citySound = Clip("City");
		audio.buttonSound = Clip("Button");
		audio.mainTheme = Clip("Main Theme");
		audio.backgroundMusic = new[] { Clip("Background 1"), Clip("Background 2") };
		// The paths nest by '/', so Music Game and Music Background sit under Music Player, and
		// Sound Game and Sound Menu sit under Sound Player. Six groups and six volume names are
		// given.
		audio.mainAudioMixer = AudioMixer.Create("Main Mixer",
			new[] { "Master/Music Player", "Master/Sound Player", "Master/Music Player/Music Game",
				"Master/Sound Player/Sound Game", "Master/Music Player/Music Background", "Master/Sound Player/Sound Menu" },
			new[] { "Volume Player Music", "Volume Player Sound", "Volume Game Music",
				"Volume Game Sound", "Volume Music Background", "Volume Menu Sound" });
		return prefab;
	}

	/// <summary>A blank placeholder clip of half a second: the game's sounds are not here.</summary>
	static AudioClip Clip(string name)
	{
		// 22050 samples at 44100 Hz on one channel last 0.5 s. The final false means the clip is
		// not streamed.
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}

	/// <summary>
	/// Only stores one builder per scene name; the objects are made when EngineHost runs that
	/// builder. Each builder adds the Loader first, with the same prefab in all three scenes.
	/// </summary>
	public static void RegisterScenes(GameObject managersPrefab)
	{
		EngineHost.RegisterScene("Menu", () => BuildMenu(managersPrefab));
		EngineHost.RegisterScene("Loading", () =>
		{
			Loader(managersPrefab);
			new GameObject("Loading").AddComponent<SceneManagerWithLoading>();
		});
		EngineHost.RegisterScene("Game", () => BuildGame(managersPrefab));
	}

	static void Loader(GameObject managersPrefab)
	{
		new GameObject("Loader").AddComponent<LoaderManagers>().prefabManagers = managersPrefab;
	}

	static void BuildMenu(GameObject managersPrefab)
	{
		Loader(managersPrefab);
		var car = new GameObject("Showroom Car");
		var camera = Camera("Main Camera", "MainCamera");
		// Sets 32 cull distances of 300, one for each of Unity's 32 layers.
		camera.AddComponent<CullDistances>().distances = Enumerable.Repeat(300f, 32).ToArray();
		camera.AddComponent<Orbiter>().orbitTarget = car.transform;
	}

	/// <summary>
	/// Every camera starts at (0, 10, -10), and its tag decides which one Camera.main returns.
	/// </summary>
	static GameObject Camera(string name, string tag)
	{
		var camera = new GameObject(name);
		camera.tag = tag;
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 10f, -10f);
		return camera;
	}

	/// <summary>
	/// Fills the Controllers object's components and their non-public tables through Set. The
	/// mission, bot and text tables all follow Levels, and every point below is a plain transform
	/// on the ground plane at y = 0.
	/// </summary>
	static void BuildGame(GameObject managersPrefab)
	{
		Loader(managersPrefab);
		// Each model is built twice. The player prefab is named by the model alone, and
		// ControllerPlayer finds it by that name in this list. The bot prefab is named "Bot " plus
		// the model and carries an AI controller.
		var carPrefabs = Models.Select(model => EngineHost.BuildAsset(() => Car(model, false))).ToList();
		var botPrefabs = Models.Select(model => EngineHost.BuildAsset(() => Car(model, true))).ToArray();

		var controllers = new GameObject("Controllers").AddComponent<Controllers>();
		// The chained assignment keeps the MissionManager both in Controllers.Missions and in a
		// local, which the Set calls below use.
		var missions = controllers.Missions = controllers.gameObject.AddComponent<MissionManager>();
		controllers.Player = controllers.gameObject.AddComponent<ControllerPlayer>();
		controllers.Player.carPrefabs = carPrefabs;
		controllers.Text = controllers.gameObject.AddComponent<TextManager>();
		var texts = ScriptableObject.CreateInstance<TextLocalization>();
		// Index i holds level i + 1, so index 0 reads "Mission 1: reach the finish before the
		// rival."
		texts.missionText = Enumerable.Range(1, Levels)
			.Select(level => new TextList { textPart = new[] { "Mission " + level + ": reach the finish before the rival." } }).ToArray();
		Set(controllers.Text, "textLocale", texts);

		// Four waypoints on x = 0 at z = 50, 100, 150 and 200. The last one (i = 3, giving 50 × 4)
		// sits on the finish point.
		var waypoints = Enumerable.Range(0, 4).Select(i => Point("Waypoint " + i, 0f, 50f * (i + 1))).ToList();
		var startPlayer = Point("Start Player", 0f, 0f);
		var startBot = Point("Start Bot", 4f, 0f);
		var finish = Point("Finish Point", 0f, 200f);
		var secondFinish = Point("Finish Point 2", 200f, 200f);
		// Level 0 gets one part with no bot start and no finish. Level 1 gets two parts: a race to
		// the finish, then a drive alone from there to the second finish at (200, 0, 200). Levels
		// 2 to 10 each get one part with a bot and a finish.
		Set(missions, "missions", Enumerable.Range(0, Levels + 1).Select(level => new Mission
		{
			submissions = level == 1
				? new[] { SubMission(startPlayer, startBot, finish, waypoints), SubMission(finish, null, secondFinish, waypoints) }
				: new[] { SubMission(startPlayer, level == 0 ? null : startBot, level == 0 ? null : finish, waypoints) }
		}).ToArray());
		// Model and prefab use the same index, so they always agree. Level 2 gives Thunder with
		// the "Bot Thunder" prefab, and level 4 wraps back to Bullet.
		Set(missions, "bots", Enumerable.Range(1, Levels).Select(level => new Bot
		{
			model = Models[(level - 1) % Models.Length], level = level, prefab = botPrefabs[(level - 1) % Models.Length]
		}).ToArray());
		// Bot speed rises by 5 per level: level 1 gets 175 to 185, and level 10 gets 220 to 230.
		Set(missions, "botSettings", Enumerable.Range(1, Levels).Select(level => new BotCharacteristic
		{
			level = level, characteristic = Characteristic(170f + 5f * level, 180f + 5f * level)
		}).ToArray());

		// ControllerGUIBase.GetUIElement matches both the UIType and the GameObject name. Two
		// elements may therefore share a name when their types differ, as the two called Countdown
		// do.
		var gui = new GameObject("GUI");
		controllers.GUI = gui.AddComponent<ControllerGUIGame>();
		var hud = UI("HUD", UIType.Screen, gui);
		hud.AddComponent<CanvasGroup>();
		UI("Nitro Fill", UIType.Image, hud).AddComponent<Image>();
		UI("Countdown", UIType.Label, UI("Countdown", UIType.Overlay, gui)).AddComponent<Text>();
		UI("Pause", UIType.Overlay, gui);
		UI("Settings", UIType.Overlay, gui);
		var winMain = UI("Win Main", UIType.Overlay, gui);
		UI("Reward Main", UIType.Label, winMain).AddComponent<Text>();
		UI("Next Level", UIType.Button, winMain);
		UI("Reward Daily Challenge", UIType.Label, UI("Win Daily Challenge", UIType.Overlay, gui)).AddComponent<Text>();
		UI("Lose", UIType.Overlay, gui);
		// Hiding every overlay leaves only the HUD visible at the start. The true argument
		// includes inactive children, and a label or button inside an overlay is hidden along with
		// its parent.
		foreach (var overlay in gui.GetComponentsInChildren<UIElement>(true).Where(e => e.type == UIType.Overlay))
			overlay.gameObject.SetActive(false);

		new GameObject("Waypoints").AddComponent<RCC_AIWaypointsContainer>();
		var follower = new GameObject("Bot Follower");
		follower.tag = "Bot";
		follower.AddComponent<FollowTarget>();
		// Only this camera carries the MainCamera tag, so Camera.main finds it rather than the
		// Player Camera.
		Camera("Main Camera", "MainCamera").AddComponent<RCC_Camera>();
		Camera("Player Camera", "Untagged");

		// The finish trigger sits on the finish point. A Player-tagged collider entering it
		// broadcasts ACTION_DONE with key "Finish" and value 1, which match each SubMission's key
		// and progressToFinish. A Bot-tagged collider broadcasts LOSE_TRIGGER_IS_REACHED instead.
		var trigger = new GameObject("Finish");
		trigger.transform.position = finish.position;
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<ActionTrigger>().key = "Finish";
		trigger.AddComponent<LoseTrigger>();

		var target = new GameObject("Target");
		var arrow = new GameObject("Arrow");
		arrow.transform.SetParent(target.transform);
		target.AddComponent<TaskController>().arrow = arrow.transform;
	}

	/// <summary>A car prefab: its controller, body, collider and four grounded wheels; bots drive by AI.</summary>
	static GameObject Car(string model, bool bot)
	{
		// The player car's name must be the model alone, because ControllerPlayer.Spawn looks the
		// prefab up with x.name == model.
		var car = new GameObject(bot ? "Bot " + model : model);
		car.AddComponent<RCC_CarControllerV3>();
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>();
		foreach (var wheel in new[] { "FL", "FR", "RL", "RR" })
			new GameObject("Wheel " + wheel).AddComponent<RCC_WheelCollider>().transform.SetParent(car.transform);
		if (bot)
			car.AddComponent<RCC_AICarController>();
		return car;
	}

	/// <summary>
	/// Each part gets its own copy of the waypoint list, so changing one part's list leaves the
	/// others alone. The four object arrays are empty rather than null, and reverseWaypoints stays
	/// false.
	/// </summary>
	static SubMission SubMission(Transform startPlayer, Transform startBot, Transform finish, List<Transform> waypoints)
	{
		return new SubMission
		{
			key = "Finish", progressToFinish = 1, positionStartPlayer = startPlayer, positionStartBot = startBot,
			positionFinish = finish, waypoints = new List<Transform>(waypoints),
			startObjectsToDeactivate = new GameObject[0], startObjectsToActivate = new GameObject[0],
			finishObjectsToDeactivate = new GameObject[0], finishObjectsToActivate = new GameObject[0]
		};
	}

	static Transform Point(string name, float x, float z)
	{
		var point = new GameObject(name);
		point.transform.position = new Vector3(x, 0f, z);
		return point.transform;
	}

	static GameObject UI(string name, UIType type, GameObject parent)
	{
		var element = new GameObject(name);
		element.transform.SetParent(parent.transform);
		element.AddComponent<UIElement>().type = type;
		return element;
	}

	/// <summary>
	/// Only the speed range varies per caller. The torque, steering, nitro, brake and XSpeed ranges
	/// and the gear settings are the same for every caller, and useTurbo stays false.
	/// </summary>
	static CarCharacteristics Characteristic(float minSpeed, float maxSpeed)
	{
		return new CarCharacteristics
		{
			maximumSpeed = new CharacteristicsValues(minSpeed, maxSpeed),
			maximumEngineTorque = new CharacteristicsValues(1500f, 2400f),
			steerXAngle = new CharacteristicsValues(10f, 15f),
			nosConsumption = new CharacteristicsValues(5f, 9f),
			nosMultiplier = new CharacteristicsValues(1.5f, 2.2f),
			maximumBrakeTorque = new CharacteristicsValues(2000f, 2900f),
			XSpeed = new CharacteristicsValues(100f, 130f),
			gearsCount = 5, gearShiftingDelay = 0.4f, steeringHelper = true, steeringHelperStrength = 0.1f
		};
	}

	/// <summary>Sets a serialized field, as the editor does for a scene's objects.</summary>
	public static void Set(object target, string field, object value)
	{
		// GetField looks for instance fields on the runtime type, public or not. A wrong name
		// returns null, so the call throws NullReferenceException. A private field declared only
		// on a base class is not found.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>The named object; the Managers copy answers to its prefab's name.</summary>
	public static GameObject Find(string name)
	{
		// GameObject.Find sees only active objects. The second try covers copies that Unity named
		// with a "(Clone)" suffix, such as the Managers copy.
		var found = GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
		if (found == null)
			throw new ArgumentException("No active object named " + name);
		return found;
	}

	/// <summary>What a UI button or slider does: SendMessage, the argument converted to the parameter's type.</summary>
	public static void Click(string objectName, string method, string argument = null)
	{
		var target = Find(objectName);
		object value = null;
		if (argument != null)
		{
			// The first component with a one-parameter method of that name supplies the target
			// type. If no component has one, First throws InvalidOperationException; if the name
			// is overloaded, GetMethod throws AmbiguousMatchException.
			var parameter = target.GetComponents<MonoBehaviour>()
				.Select(mb => mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				.First(info => info != null && info.GetParameters().Length == 1).GetParameters()[0];
			// Invariant culture makes "0.5" parse as 0.5 for a float parameter such as
			// OnMusicVolumeChanged's, whatever the machine's locale.
			value = Convert.ChangeType(argument, parameter.ParameterType, CultureInfo.InvariantCulture);
		}
		target.SendMessage(method, value);
	}

	/// <summary>A trigger event on the object from the collider of an object with that tag.</summary>
	public static void Trigger(string objectName, string message, string tag = "Player")
	{
		// The first collider carrying the tag plays the other object. For example, "enter Finish"
		// hands the spawned Player car's collider to the Finish object's OnTriggerEnter, so
		// ActionTrigger broadcasts ACTION_DONE. If no collider has the tag, First throws.
		var other = UnityEngine.Object.FindObjectsOfType<Collider>().First(collider => collider.CompareTag(tag));
		Find(objectName).SendMessage(message, other);
	}

	/// <summary>Runs one typed command; false when the host should end.</summary>
	public static bool Command(string line)
	{
		// A null separator splits on any whitespace, and dropping empty entries lets runs of
		// spaces through. A blank line yields no words and is ignored.
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "wait":
				// "wait 1.5" passes 1.5 to EngineHost.Run. A missing or malformed number throws,
				// and Program's loop prints that as an error.
				EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "click":
				// Words after the method are rejoined with single spaces, so "click GUI Method a
				// b" passes "a b".
				Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
				break;
			case "enter":
			case "exit":
				// Enter and exit share one case: the word picks the message, and the tag defaults
				// to Player.
				Trigger(words[1], words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", words.Length > 2 ? words[2] : "Player");
				break;
			case "quit":
				Application.Quit();
				// Returning false makes Program's read loop return.
				return false;
			default:
				// Any unknown command prints this usage line and keeps the host running.
				Console.WriteLine("Commands: wait <seconds>, click <object> <method> [argument], enter <object> [tag], exit <object> [tag], quit");
				break;
		}
		return true;
	}
}
