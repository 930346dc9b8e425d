/*
 * Loads scenes in two steps. The static Load stores the target name and opens the Loading scene,
 * where this component's instance loads the target asynchronously and broadcasts progress.
 * Activation is held back until LOADING_COMPLETED, which this component both broadcasts and
 * listens for.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

//Loads scene in background with thread priority = HIGH

public class SceneManagerWithLoading : MonoBehaviour
{

	public static string targetSceneName;
	AsyncOperation loadingOperation;

	public static void Load(string sceneName)
	{
		//This needs to receive the scene name;
		if(sceneName == null)
			return;
		Managers.Instance.Game.SetGameState (GameStates.LoadingScreen);
		targetSceneName = sceneName;
		SceneManager.LoadScene("Loading");
		Messenger.Broadcast("LOADING_STARTED",MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void Start()
	{
		Managers.Instance.Game.Play ();
		InitializeLoadingScreen();
		// When the Loading scene opens without a target, the screen is set up but nothing loads.
		if(targetSceneName==null)
			return;
		else
		{
			Subscribe();
			StartCoroutine(LoadTargetScene());
		}
	}

	void OnDestroy()
	{
		Unsubscribe ();
	}

	void Subscribe()
	{
		Messenger.AddListener ("LOADING_COMPLETED", OnLoadingCompleted);
	}

	void Unsubscribe()
	{
		Messenger.RemoveListener ("LOADING_COMPLETED", OnLoadingCompleted);
	}

	void OnLoadingCompleted()
	{
		// Letting activation proceed is what finally switches to the target scene.
		loadingOperation.allowSceneActivation = true;
	}

	void InitializeLoadingScreen()
	{
		//	Some stuff for preparing the loading screen...
		Messenger.Broadcast("SET_UP_LOADING_SCREEN",MessengerMode.DONT_REQUIRE_LISTENER);
	}

	IEnumerator LoadTargetScene()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High; 
		loadingOperation = SceneManager.LoadSceneAsync (targetSceneName);
		// Don't let the Scene activate
		loadingOperation.allowSceneActivation = false;

		// Loading progress: 0% - 90%
		while (loadingOperation.progress < 0.9f)
		{
			Messenger<float>.Broadcast ("LOADING_PROGRESS", loadingOperation.progress,MessengerMode.DONT_REQUIRE_LISTENER);
			yield return null;
		}

		// Unity stops progress at 0.9 while activation is held, so the loop ends there and 1.0 is
		// reported before completion.
		Messenger<float>.Broadcast ("LOADING_PROGRESS", 1.0f,MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast ("LOADING_COMPLETED", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
