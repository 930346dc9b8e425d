using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SunCubeStudio.Localization;

public class ControllerGUIGame : ControllerGUIBase, IController
{
	public ControllerGUIGame() { }

	public void Initialize()
	{
	}

	protected override void Awake()
	{
		Subscribe();
		InteractableElements();
	}

	protected override void Subscribe()
	{
		base.Subscribe();
		// Each listener added here has a matching RemoveListener in Unsubscribe with the same key
		// and type argument, so a new listener must be added in both places.
		Messenger<float>.AddListener("REST_OF_NITRO_CHANGED", OnRestOfNitroChanged);
		Messenger<int>.AddListener("MISSION_WAS_SET", OnMissionSet);
		Messenger.AddListener("MISSION_LOSE", OnMissionLose);
		Messenger<int>.AddListener("MISSION_WIN", OnMissionWin);
		Messenger.AddListener("LOADING_STARTED", OnLoadingStarted);
        Messenger<int>.AddListener("COUNTDOWN", OnCountdown);
    }

	protected override void Unsubscribe()
	{
		base.Unsubscribe();
		Messenger<float>.RemoveListener("REST_OF_NITRO_CHANGED", OnRestOfNitroChanged);
		Messenger<int>.RemoveListener("MISSION_WAS_SET", OnMissionSet);
		Messenger.RemoveListener("MISSION_LOSE", OnMissionLose);
		Messenger<int>.RemoveListener("MISSION_WIN", OnMissionWin);
		Messenger.RemoveListener("LOADING_STARTED", OnLoadingStarted);
        Messenger<int>.RemoveListener("COUNTDOWN", OnCountdown);
    }

    /// <summary>
    /// The overlay is switched on first on every tick; rest above zero shows the number, zero shows
    /// a start word picked by the current localization, and any negative value hides the overlay
    /// again.
    /// </summary>
    private void OnCountdown(int rest)
    {
        GameObject guiCountdown = GetUIElement(UIType.Overlay, "Countdown").gameObject;
        guiCountdown.SetActive(true);
        if (rest == 0)
        {
            switch (LocalizationService.Instance.Localization)
            {
                case "English":
                    GetUIElement(UIType.Label, "Countdown").GetComponent<Text>().text = "GO";
                    break;
                case "Russian":
                    GetUIElement(UIType.Label, "Countdown").GetComponent<Text>().text = "СТАРТ";
                    break;
                // Localizations other than English and Russian fall back to the English word.
                default:
                    GetUIElement(UIType.Label, "Countdown").GetComponent<Text>().text = "GO";
                    break;
            }
        }
        else
            if (rest < 0)
        {
            guiCountdown.SetActive(false);
        }
        else
        {
            GetUIElement(UIType.Label, "Countdown").GetComponent<Text>().text = rest.ToString();
        }
    }

    /// <summary>
    /// The fill scales nitro against a full value of 110, so a rest of 55 gives a fill of 0.5;
    /// Unity clamps fillAmount to the range 0 to 1, so values above 110 show as full.
    /// </summary>
    private void OnRestOfNitroChanged(float newRest)
	{
		Image nitroFill = GetUIElement(UIType.Image, "Nitro Fill").GetComponent<Image>();
		nitroFill.fillAmount = newRest / 110.0f;
	}

	/// <summary>
	/// Losing and winning both hide the HUD before opening their result overlay, so the two don't
	/// show at the same time.
	/// </summary>
	private void OnMissionLose()
	{
		DeactivateHUD();
		ShowLosePanel();
	}

	private void OnMissionWin(int reward)
	{
		DeactivateHUD();
		ShowWinPanel(reward);
	}

	private void OnMissionSet(int missionIndex)
	{
        // The level readout appears only in debug builds, and it reads the index from the missions
        // controller rather than from the message argument.
        if (Debug.isDebugBuild)
            ShowCurrentLevel(Controllers.Instance.Missions.missionIndexCurrent);
	}

	public void ShowWinPanel(int reward)
	{
        UIElement overlayWin;
        UIElement btn = GetUIElement(UIType.Button, "Next Level");
        // The daily challenge has its own overlay and reward label; any other play mode uses the
        // main ones.
        switch (Managers.Instance.Game.playMode)
        {
            case "PLAY_DAILY_CHALLENGE":
                overlayWin = GetOverlay("Win Daily Challenge");
                GetUIElement(UIType.Label, "Reward Daily Challenge").GetComponent<Text>().text = reward.ToString();
                break;
            default:
                GetUIElement(UIType.Label, "Reward Main").GetComponent<Text>().text = reward.ToString();
                overlayWin = GetOverlay("Win Main");
                break;
        }

        // The Next Level button is hidden on the last level, for example when levelCurrent is 10
        // and LevelCount is 10, and shown again otherwise, because the same button is reused
        // across wins.
        if (Managers.Instance.Game.levelCurrent == Managers.Instance.Game.LevelCount)
            btn.gameObject.SetActive(false);
        else
            btn.gameObject.SetActive(true);

        overlayWin.gameObject.SetActive(true);
    }

	public void ShowLosePanel()
	{
		UIElement overlayLose = GetOverlay("Lose");
		overlayLose.gameObject.SetActive(true);
	}

	private UIElement GetOverlay(string elementName)
	{
		return GetUIElement(UIType.Overlay, elementName);
	}

	public void ShowCurrentLevel(int level)
	{
	}
	#region BUTTON_EVENTS
	public void OnRestartButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Game.Restart();
	}

	public void OnMenuButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Game.Menu();
	}

	public void OnNextLevelButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Game.MoveNextLevel();
	}

	public void OnPlayButtonClicked()
	{
        // Resuming reverses the pause steps: sound on, HUD shown, game resumed and pause overlay
        // hidden, before the state is set to match the play mode.
        Managers.Instance.Audio.TurnOnGameSound();
		BaseButtonEvents();
		ActivateHUD();
        Managers.Instance.Game.Play();
        HidePause();
        switch (Managers.Instance.Game.playMode)
        {
            case "PLAY_MAIN":
                Managers.Instance.Game.SetGameState(GameStates.GamePlayMain);
                break;
            case "PLAY_DAILY_CHALLENGE":
                Managers.Instance.Game.SetGameState(GameStates.GamePlayDaylyChallenge);
                break;
            // Unknown play modes are treated as the main mode.
            default:
                Managers.Instance.Game.SetGameState(GameStates.GamePlayMain);
                break;
        }
        // The broadcast comes last, so anything that reacts to it sees the new game state.
        Messenger.Broadcast("PLAY_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void OnPauseButtonClicked()
	{
		BaseButtonEvents();
		// The state is set to GamePause before the game is paused and the HUD is hidden; pausing
		// is the reverse of OnPlayButtonClicked.
		Managers.Instance.Game.SetGameState(GameStates.GamePause);
		Managers.Instance.Game.Pause();
        Managers.Instance.Audio.TurnOffGameSound();
        DeactivateHUD();
		ShowPause();
		Messenger.Broadcast("PAUSE_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void ShowPause()
	{
		PausePanel(true);
	}

	void HidePause()
	{
		PausePanel(false);
	}

	void PausePanel(bool enable)
	{
		GetOverlay("Pause").gameObject.SetActive(enable);
	}

	void ActivateHUD()
	{
		HUD(true);
	}

	void DeactivateHUD()
	{
		HUD(false);
	}

	void HUD(bool enable)
	{
		UIElement hud = GetUIElement(UIType.Screen, "HUD");
		// Only the CanvasGroup alpha changes, so the HUD stays active and keeps its layout; alpha
		// alone doesn't change whether it is interactable or blocks raycasts.
		hud.GetComponent<CanvasGroup>().alpha = enable ? 1 : 0;
	}

	public void OnSettingsButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Game.SetGameState(GameStates.GameSettings);
		GetOverlay("Settings").gameObject.SetActive(true);
	}

	public void OnCloseSettingsButtonClicked()
	{
		BaseButtonEvents();
		// Closing settings sets the state back to GamePause, not to the state that was current
		// before the settings opened.
		Managers.Instance.Game.SetGameState(GameStates.GamePause);
		GetOverlay("Settings").gameObject.SetActive(false);
	}

	public void OnCameraButtonClicked()
	{
		// If the scene has no RCC_Camera, the button does nothing.
		if (FindObjectOfType<RCC_Camera>())
		{
			FindObjectOfType<RCC_Camera>().ChangeCamera();
		}
	}

	public void OnFreeGamesButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.URL.FreeGamesBtn();
	}

	public void OnRateUsButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.URL.RateUs();
	}

	/// <summary>
	/// The ad buttons below all run BaseButtonEvents first and then call one show method on the ads
	/// manager.
	/// </summary>
	public void OnInterstitialButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Ads.showInterstitial();
	}

	public void OnSkippableVideoButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Ads.showSkippableVideo();
	}

    public void OnRewardedVideoButtonClicked()
    {
        BaseButtonEvents();
        Managers.Instance.Ads.ShowRewardedVideo();
    }

	public void OnNonSkippableVideoButtonClicked()
	{
		BaseButtonEvents();
		Managers.Instance.Ads.showNonSkipableVideo();
	}

	public void OnBannerClicked()
	{
	}
	#endregion
}
