// Stand-in for the Unity engine's player loop, scenes and coroutines: not the real engine.
// EngineHost is not Unity API: the host program and the tests use it to register scene
// builders, build assets, run frames and reset everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float Step = 0.02f;
		public static readonly List<string> Lines = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool quiet;
		public static string sceneName { get; private set; }
		internal static event Action Resetting;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Stack<List<Component>> deferred = new Stack<List<Component>>();
		static List<Action> dispatched = new List<Action>();
		static string pendingScene;
		static AsyncOperation pendingAsync;
		static int assetMode;
		internal static bool building;

		internal static bool MakesAssets { get { return assetMode > 0 || sceneName == null; } }
		internal static bool Deferring { get { return deferred.Count > 0; } }

		public static void Print(string line)
		{
			Lines.Add(line);
			if (!quiet)
				Console.WriteLine(line);
		}

		public static void Dispatch(Action action)
		{
			dispatched.Add(action);
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Objects made inside build are assets (prefabs): they never wake and are not found.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			assetMode++;
			try { return build(); }
			finally { assetMode--; }
		}

		/// <summary>Replaces the current scene at once, as the engine does for the first scene.</summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
				throw new ArgumentException("Scene '" + name + "' is not registered");
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && !go.dontDestroy)
					Object.Destroy(go);
			sceneName = name;
			pendingAsync = null;
			Print("Scene loaded: " + name);
			building = true;
			BeginDefer();
			try { build(); }
			finally
			{
				building = false;
				EndDefer();
			}
		}

		internal static void RequestScene(string name)
		{
			pendingScene = name;
		}

		internal static AsyncOperation RequestSceneAsync(string name)
		{
			if (!scenes.ContainsKey(name))
				throw new ArgumentException("Scene '" + name + "' is not registered");
			pendingAsync = new AsyncOperation(name);
			return pendingAsync;
		}

		public static void RunFrame()
		{
			Time.frameCount++;
			// Every frame lasts exactly Step seconds of unscaled time, while Unity's frame times
			// vary.
			Time.unscaledDeltaTime = Step;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += Step;
			// FixedUpdate, OnEnable and OnDisable are never called here, though Unity calls them.
			foreach (var mb in behaviours.ToArray())
				if (mb && mb.awoken && !mb.started && mb.isActiveAndEnabled)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			foreach (var mb in behaviours.ToArray())
				if (mb && mb.started && mb.isActiveAndEnabled)
					Call(mb, "Update");
			foreach (var co in coroutines.ToArray())
				co.Tick();
			coroutines.RemoveAll(co => co.done);
			foreach (var mb in behaviours.ToArray())
				if (mb && mb.started && mb.isActiveAndEnabled)
					Call(mb, "LateUpdate");
			var actions = dispatched;
			dispatched = new List<Action>();
			foreach (var action in actions)
				Guard(action);
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
			else if (pendingAsync != null)
			{
				var op = pendingAsync;
				if (op.progress >= 0.9f && op.allowSceneActivation)
				{
					LoadScene(op.sceneName);
					op.Complete();
				}
				else
					op.Advance();
			}
		}

		/// <summary>Runs frames for that much unscaled game time.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Step); i++)
				RunFrame();
		}

		public static void Reset()
		{
			foreach (var go in objects)
				go.destroyed = true;
			foreach (var mb in behaviours)
				mb.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			scenes.Clear();
			deferred.Clear();
			dispatched.Clear();
			Lines.Clear();
			Exceptions.Clear();
			pendingScene = null;
			pendingAsync = null;
			sceneName = null;
			assetMode = 0;
			building = false;
			Time.Reset();
			if (Resetting != null)
				Resetting();
		}

		/// <summary>Sends a message to every awake behaviour, as the engine does for OnApplicationQuit.</summary>
		internal static void Broadcast(string method, object argument)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb && mb.awoken)
					Call(mb, method, argument);
		}

		internal static void BeginDefer()
		{
			deferred.Push(new List<Component>());
		}

		internal static void EndDefer()
		{
			foreach (var c in deferred.Pop())
				Wake(c);
		}

		internal static void Attach(Component component)
		{
			var mb = component as MonoBehaviour;
			if (mb == null || component.gameObject.isAsset)
				return;
			behaviours.Add(mb);
			if (Deferring)
				deferred.Peek().Add(mb);
			else
				Wake(mb);
		}

		internal static void Wake(Component component)
		{
			var mb = component as MonoBehaviour;
			if (!mb || mb.awoken || !mb.gameObject.activeInHierarchy)
				return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		internal static bool Call(MonoBehaviour target, string method, object argument = null)
		{
			var info = FindMethod(target.GetType(), method);
			if (info == null)
				return false;
			Guard(() => info.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { argument }));
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string method)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var info in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (info.Name == method && info.GetParameters().Length <= 1)
						return info;
			return null;
		}

		/// <summary>An exception in a script is logged and the frame goes on, as in the engine.</summary>
		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Exceptions.Add(e);
				Print("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		int resumeFrame;
		float resumeTime;
		Coroutine waitingFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Tick()
		{
			if (done)
				return;
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				done = true;
				return;
			}
			if (Time.frameCount >= resumeFrame && Time.time >= resumeTime && (waitingFor == null || waitingFor.done))
				Step();
		}

		/// <summary>Runs the routine to its next yield and reads what it waits for.</summary>
		internal void Step()
		{
			bool more = false;
			EngineHost.Guard(() => more = routine.MoveNext());
			if (!more)
			{
				done = true;
				return;
			}
			// Any other yielded value, WaitForFixedUpdate included, just resumes on the next
			// frame, while Unity resumes WaitForFixedUpdate after the physics step.
			resumeFrame = Time.frameCount + 1;
			resumeTime = 0f;
			waitingFor = routine.Current as Coroutine;
			var wait = routine.Current as WaitForSeconds;
			if (wait != null)
				resumeTime = Time.time + wait.seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public float progress { get; private set; }
		public bool allowSceneActivation = true;

		internal AsyncOperation(string sceneName)
		{
			this.sceneName = sceneName;
		}

		/// <summary>Loading takes three frames here: the progress reaches 0.9 when loaded.</summary>
		internal void Advance()
		{
			progress = Math.Min(0.9f, progress + 0.3f);
		}

		internal void Complete()
		{
			progress = 1f;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		/// <summary>
		/// Only one required type can be given, while Unity's attribute also takes two or three
		/// (m_Type1, m_Type2).
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			// The name is checked only when the next frame loads it, and an unknown one then
			// throws out of RunFrame, while Unity logs an error instead.
			EngineHost.RequestScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return EngineHost.RequestSceneAsync(sceneName);
		}
	}
}
