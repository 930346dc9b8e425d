/*
 * Plays game audio through named AudioSource objects kept under one parent GameObject, and
 * controls loudness through exposed AudioMixer parameters. Awake creates the parent and two
 * reusable sources. Initialize subscribes to volume-change messages and loads the saved player
 * volumes, and Start pushes all six volumes into the mixer. Sources are found again by their
 * GameObject name, so each name identifies one reusable source. The game volumes can be muted and
 * later restored because the mixer level is remembered before muting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour, IManager
{
    public float VolumePlayerMusic { get; private set; }
    public float VolumePlayerSound { get; private set; }

    public AudioClip winMusic;
    public AudioClip failMusic;
    public AudioClip countdownClip;
    public AudioClip citySound;
    public AudioClip buttonSound;
    public AudioClip mainTheme; 
    public GameObject audioParent;
    public GameObject vacantAudioPrefab;
    public AudioMixer mainAudioMixer;


    public AudioClip[] backgroundMusic;

    private List<AudioSource> playingSource = new List<AudioSource> ();

    /// <summary>
    /// Last known 0..1 levels of the game-side mixer parameters, restored by the TurnOn methods
    /// after a TurnOff.
    /// </summary>
    private float volumeGameMusic;
    private float volumeGameSound;
    private float volumeGameMusicBG;
    private float volumeBackgroundSound;

    private AudioMixerGroup MixerGroup (string mixerGroup)
    {
        // FindMatchingGroups returns every group whose path matches and the first one is taken;
        // the paths come from the Group constants.
        return mainAudioMixer.FindMatchingGroups (mixerGroup) [0];
    }


    public AudioMixerGroup SoundGroup
    {
        get { return MixerGroup (Group.GAME_SOUND); }
    }

    public AudioMixerGroup MusicGroup
    {
        get { return MixerGroup (Group.GAME_MUSIC); }
    }


    #region Initializers
    public void Initialize ()
    {
        Subscribe ();
        InitialSettings ();
    }

    void OnDestroy ()
    {
        Unsubscribe ();
    }

    void Awake()
    {
		playingSource.Clear();
		// Creates the button and background sources so later lookups by name find them.
		PredefinedAudio();
    }

    void Start ()
    {
        // Applies the fields as they stand; if Initialize has not run yet the player volumes are
        // still 0, which SetVolume turns into -80 dB.
        SetVolumePlayerMusic(VolumePlayerMusic);
        SetVolumePlayerSound(VolumePlayerSound);
        SetVolumeGameMusic(volumeGameMusic);
        SetVolumeGameSound(volumeGameSound);
        SetVolumeGameMusicBG(volumeGameMusicBG);
        SetVolumeGameSoundBG(volumeBackgroundSound);
    }

    private void InitialSettings ()
    {
        VolumePlayerMusic = Managers.Instance.Data.volumeMusic;
        VolumePlayerSound = Managers.Instance.Data.volumeSound;
        volumeGameMusic = 1f;
        volumeGameSound = 1f;
        volumeGameMusicBG = 1f;
        volumeBackgroundSound = 1f;
    }

	#endregion

	#region Events

    private void Subscribe ()
    {
        Messenger<float>.AddListener ("VOLUME_MUSIC_CHANGED", OnPlayerMusicVolumeChanged);
        Messenger<float>.AddListener ("VOLUME_SFX_CHANGED", OnPayerSFXVolumeChanged);
    }

    private void Unsubscribe ()
    {
        Messenger<float>.RemoveListener ("VOLUME_MUSIC_CHANGED", OnPlayerMusicVolumeChanged);
        Messenger<float>.RemoveListener ("VOLUME_SFX_CHANGED", OnPayerSFXVolumeChanged);
    }

 	#endregion

	public void OnPlayerMusicVolumeChanged (float volume)
	{
		// Handles the VOLUME_MUSIC_CHANGED message: applies the new 0..1 level to the mixer and
		// stores it through the data manager.
		VolumePlayerMusic = volume;
		SetVolumePlayerMusic (volume);
        Managers.Instance.Data.SetVolumeMusic(volume);
	}

	public void OnPayerSFXVolumeChanged (float volume)
	{
		VolumePlayerSound = volume;
		SetVolumePlayerSound (volume);
        Managers.Instance.Data.SetVolumeSound(volume);
	}

    public void TurnOnGameSound ()
    {
        SetVolumeGameSound (volumeGameSound);
    }

    public void TurnOffGameSound ()
    {
        float returnedVolume;
        // Saves the current mixer level, converted from decibels back to 0..1, so TurnOnGameSound
        // can restore it. If the parameter can't be read, the previously stored value is kept.
        volumeGameSound = mainAudioMixer.GetFloat (ExposedParameter.VOLUME_GAME_SOUND, out returnedVolume) ? returnedVolume : volumeGameSound;
        volumeGameSound = NormalizeVolume (volumeGameSound);
        SetVolumeGameSound (0f);
    }

    public void TurnOnGameMusic ()
    {
        SetVolumeGameMusic (volumeGameMusic);
    }

    public void TurnOnGameMusicBG ()
    {
        SetVolumeGameMusicBG(volumeGameMusicBG);
    }

    public void TurnOnGameSoundBG ()
    {
        SetVolumeGameSoundBG(volumeBackgroundSound);
    }

    public void TurnOffGameMusic ()
    {
        float returnedVolume;
        // Same save-then-mute pattern as TurnOffGameSound, applied to game music.
        volumeGameMusic = mainAudioMixer.GetFloat (ExposedParameter.VOLUME_GAME_MUSIC, out returnedVolume) ? returnedVolume : volumeGameMusic;
        volumeGameMusic = NormalizeVolume (volumeGameMusic);
        SetVolumeGameMusic (0f);
    }


    #region SET VOLUME
    private void SetVolumeGameMusic (float volume)
    {
        SetVolume (volume, ExposedParameter.VOLUME_GAME_MUSIC);
    }

    private void SetVolumeGameSound (float volume)
    {
        SetVolume (volume, ExposedParameter.VOLUME_GAME_SOUND);
    }

    private void SetVolumePlayerMusic (float volume)
    {
        SetVolume (volume, ExposedParameter.VOLUME_PLAYER_MUSIC);
    }

    private void SetVolumePlayerSound (float volume)
    {
        SetVolume (volume, ExposedParameter.VOLUME_PLAYER_SOUND);
    }

    private void SetVolumeGameMusicBG (float volume)
    {
        SetVolume(volume, ExposedParameter.VOLUME_BACKGROUND_MUSIC);
    }

    private void SetVolumeGameSoundBG (float volume)
    {
        SetVolume(volume, ExposedParameter.VOLUME_BACKGROUND_SOUND);
    }

    #endregion

    private float NormalizeVolume(float volume)
    {
        // Maps the mixer's -80..0 dB range linearly to 0..1; for example, -20 dB gives (-20 + 80)
        // / 80 = 0.75.
        return (volume + 80f) / 80f;
    }


    private void SetVolume (float volume, string audioMixerGroup)
    {
        // Converts 0..1 to decibels along a fourth-root curve: 1 gives 0 dB and 0 gives -80 dB.
        // For 0.5, the fourth root is about 0.841; times 80 that is about 67.3, and minus 80 it is
        // about -12.7 dB.
        float param = -80f + Mathf.Pow (volume, 1 / 4f) * 80f;
        mainAudioMixer.SetFloat (audioMixerGroup, param);
    }
		
	#region PLAYING_SOUNDS

	public void PLayWinMusic ()
	{
		PlayAudio (winMusic, AudioSourceName.WIN, 0f, true, 1f, Group.GAME_MUSIC, false);
	}

	/// <summary>
	/// Resumes a paused countdown where it stopped, plays a finished one again from the start, and
	/// creates the source only the first time.
	/// </summary>
	public void PlayCountdown ()
	{
		AudioSource src = FindAudio (AudioSourceName.COUNTDOWN);

		if (src == null) 
		{
            PlayAudio (countdownClip, AudioSourceName.COUNTDOWN, 0f, false, 1f, Group.GAME_SOUND, true);
			return;
		}

		// isPlaying is false both while paused and after the clip ends, so the playback position
		// is what tells the two cases apart.
		if (src.isPlaying) return;

		if (src.time > 0f)
			src.UnPause ();
		else
			src.Play ();
	}

	public void PauseCountdown ()
	{
		Pause (AudioSourceName.COUNTDOWN);
	}

	public void PlayButtonSound ()
	{
        PlayAudio (buttonSound, AudioSourceName.BUTTON_CLICK, 0f, false, 1f, Group.BACKGROUND_SOUND, true);
	}

    public void PlayCitySound()
    {
        // The name is not one of the AudioSourceName constants but serves as a lookup key the same
        // way.
        PlayAudio(citySound, "City Sound", 0f, true, 1f, Group.GAME_MUSIC, false);
    }

	public void PlayFailMusic ()
	{
		PlayAudio (failMusic, AudioSourceName.FAIL, 0f, true, 1f, Group.GAME_MUSIC, false);
	}

    public void PlayMainThemeMusic()
    {
        PlayAudio(mainTheme, AudioSourceName.BACKGROUND_MUSIC, 0f, true, 1f, Group.GAME_MUSIC, false);
    }

	public void StopBackGroundMusic ()
	{
        // Mutes the background-music mixer parameter instead of stopping the source;
        // PlayBackgroundMusic sets it back to 1.
        SetVolumeGameMusicBG (0f);
	}

    public void PlayBackgroundMusic ()
	{
         AudioSource src = FindAudio (AudioSourceName.BACKGROUND_MUSIC);
         // Returns while a track is still playing, so a new random track is only picked once the
         // previous one, which does not loop, has ended or was never started.
         if (src.isPlaying) return;

        SetVolumeGameMusicBG(1f);
        // The upper bound is exclusive for ints, so with three clips the index is 0, 1 or 2.
        int snd = Random.Range(0, backgroundMusic.Length);
        PlayAudio (backgroundMusic [snd], AudioSourceName.BACKGROUND_MUSIC, 0f, false, 1f, Group.BACKGROUND_MUSIC, true);

	}

    private void PlayAudio (AudioClip audioClip, string gameobjectName, float spatialBlend, bool enableLoop, float volume, string mixerGroup, bool destroyAfterFinished = true)
	{
        // Reuses a source by name when one exists, replacing its clip, loop and volume; its mixer
        // group stays as set when it was created. A source that is already playing is left running
        // rather than restarted.
        AudioSource src = FindAudio (gameobjectName);

        if ( src == null) 
        {
            src = CreateSource(audioClip, gameobjectName, spatialBlend, enableLoop, volume, mixerGroup);
		} 
		else 
		{
            src.clip = audioClip;
            src.loop = enableLoop;
            src.volume = volume;
		}

		if (!src.isPlaying)
			src.Play ();
	}

    private AudioSource FindAudio (string gameobjectName)
	{
        CheckParentAudio();
        // Looks up a direct child with exactly this name; CheckParentAudio above guarantees the
        // parent exists.
        Transform result = audioParent.transform.FindChild (gameobjectName);

		if (result == null)
			return null;

		AudioSource src = result.GetComponent<AudioSource> ();

		return src;
	}

	private void CheckParentAudio ()
	{
        // Looks the parent up by name on every call and creates an empty one at the origin if none
        // exists, so lookups keep working after it has been destroyed.
        audioParent = GameObject.Find("All AudioSources");
        if ( audioParent == null )
		{
            audioParent = new GameObject( "All AudioSources" );
            audioParent.transform.position = Vector3.zero;
            audioParent.transform.rotation = Quaternion.identity;
		}
	}
    private AudioSource CreateSource(AudioClip audioClip, string gameobjectName, float spatialBlend, bool enableLoop, float volume, string mixerGroup)
	{

		GameObject sourceObject = new GameObject (gameobjectName);
		sourceObject.transform.SetParent (audioParent.transform);
		sourceObject.transform.position = Vector3.zero;
		sourceObject.transform.rotation = Quaternion.identity;

		AudioSource newPlayingSrc = sourceObject.AddComponent<AudioSource> ();
        // ignoreListenerPause lets these sources keep playing while AudioListener.pause is set;
        // with playOnAwake off, playback starts only when Play is called.
        newPlayingSrc.ignoreListenerPause = true;
        newPlayingSrc.playOnAwake = false;
		newPlayingSrc.clip = audioClip;
		newPlayingSrc.loop = enableLoop;
		newPlayingSrc.volume = volume;
        newPlayingSrc.outputAudioMixerGroup = mainAudioMixer.FindMatchingGroups (mixerGroup) [0];

        return newPlayingSrc;
    }

	private void PredefinedAudio ()
	{
		CheckParentAudio ();

		CreateSource (buttonSound, AudioSourceName.BUTTON_CLICK, 0f, false, 1f, Group.BACKGROUND_SOUND);

		// The background source starts with no clip; PlayBackgroundMusic assigns one through
		// PlayAudio.
		CreateSource (null, AudioSourceName.BACKGROUND_MUSIC, 0f, false, 1f, Group.BACKGROUND_MUSIC);
	}

	public void UnPauseCountdown ()
	{
		UnPause (AudioSourceName.COUNTDOWN);
	}

	private void Pause (string gameobjectName)
	{
		// Uses audioParent without calling CheckParentAudio, relying on it having been set
		// earlier, as Awake does. A missing child is ignored.
		Transform result = audioParent.transform.FindChild (gameobjectName);

		if (result == null)
			return;

		result.GetComponent<AudioSource> ().Pause ();
	}

	private void UnPause (string gameobjectName)
	{
		Transform result = audioParent.transform.FindChild (gameobjectName);

		if (result == null)
			return;

		result.GetComponent<AudioSource> ().UnPause ();
	}

    #endregion


    #region AUDIO MIXER METAPHOR

    /// <summary>
    /// Mixer group paths passed to FindMatchingGroups. The game groups are nested under the player
    /// groups, so both levels of volume act on them.
    /// </summary>
    private class Group
    {
        public const string PLAYER_MUSIC = "Master/Music Player";
		public const string PLAYER_SOUND = "Master/Sound Player";
        public const string GAME_MUSIC = "Master/Music Player/Music Game";
        public const string GAME_SOUND = "Master/Sound Player/Sound Game";
        public const string BACKGROUND_MUSIC = "Master/Music Player/Music Background";
        public const string BACKGROUND_SOUND = "Master/Sound Player/Sound Menu";
    }
		

    /// <summary>
    /// Names of the exposed mixer parameters written by SetVolume and read by the TurnOff methods.
    /// </summary>
    private class ExposedParameter
    {
        public const string VOLUME_PLAYER_MUSIC = "Volume Player Music";
        public const string VOLUME_PLAYER_SOUND = "Volume Player Sound";
        public const string VOLUME_GAME_MUSIC = "Volume Game Music";
        public const string VOLUME_GAME_SOUND = "Volume Game Sound";
        public const string VOLUME_BACKGROUND_MUSIC = "Volume Music Background";
        public const string VOLUME_BACKGROUND_SOUND = "Volume Menu Sound";
    }

	/// <summary>
	/// GameObject names that identify each reusable AudioSource under the parent.
	/// </summary>
	private class AudioSourceName
	{
        public const string BACKGROUND_MUSIC = "Background Music";
        public const string BUTTON_CLICK = "Button Click";
        public const string COUNTDOWN = "Countdown";
		public const string WIN = "Win";
		public const string FAIL = "Fail";
    }

    #endregion
}
