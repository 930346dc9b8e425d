// Stand-in for Unity's audio (AudioClip, AudioSource, AudioMixer, AudioMixerGroup): nothing is heard, the host's screen shows what plays; not the real engine.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		int samples;
		int rate;

		// A blank placeholder clip.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, rate = frequency };
		}

		// Seconds.
		public float length { get { return rate > 0 ? (float)samples / rate : 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool playOnAwake = true;
		public bool ignoreListenerPause;
		public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;

		bool playing;
		bool paused;
		float startedAt;
		float pausedAt;
		float pausedTotal;

		// A non-looping source stops by itself after its clip's length of real time, paused time excluded.
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && !paused && Time.unscaledTime - startedAt - pausedTotal >= clip.length)
					playing = false;
				return playing && !paused;
			}
		}

		// Playback position in seconds: kept while paused, back at 0 once stopped.
		public float time
		{
			get
			{
				if (paused)
					return pausedAt - startedAt - pausedTotal;
				return isPlaying ? Time.unscaledTime - startedAt - pausedTotal : 0f;
			}
		}

		string Describe()
		{
			return (clip != null ? clip.name : "none") + " (" + gameObject.name + ")";
		}

		// Starts from the beginning; with no clip nothing plays.
		public void Play()
		{
			EngineHost.Print("Sound played: " + Describe());
			playing = clip != null;
			paused = false;
			startedAt = Time.unscaledTime;
			pausedTotal = 0f;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			paused = true;
			pausedAt = Time.unscaledTime;
			EngineHost.Print("Sound paused: " + Describe());
		}

		public void UnPause()
		{
			if (!playing || !paused)
				return;
			paused = false;
			pausedTotal += Time.unscaledTime - pausedAt;
			EngineHost.Print("Sound resumed: " + Describe());
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		// Full path in the mixer, like "Master/Music Player/Music Game"; name is its last part.
		public string path { get; internal set; }
	}

	public class AudioMixer : Object
	{
		AudioMixerGroup[] groups;
		readonly Dictionary<string, float?> parameters = new Dictionary<string, float?>();

		// For the host: the mixer asset with its groups and exposed parameters.
		public static AudioMixer Create(string name, string[] groupPaths, string[] exposedParameters)
		{
			AudioMixer mixer = new AudioMixer { name = name };
			mixer.groups = groupPaths.Select(p => new AudioMixerGroup { name = p.Substring(p.LastIndexOf('/') + 1), path = p }).ToArray();
			foreach (string p in exposedParameters)
				mixer.parameters[p] = null;
			return mixer;
		}

		// Groups whose path equals subPath or ends with "/" + subPath.
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			return groups.Where(g => g.path == subPath || g.path.EndsWith("/" + subPath)).ToArray();
		}

		public bool SetFloat(string name, float value)
		{
			if (!parameters.ContainsKey(name))
				return false;
			parameters[name] = value;
			EngineHost.Print("Mixer " + name + ": " + value.ToString("0.#", CultureInfo.InvariantCulture) + " dB");
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			parameters.TryGetValue(name, out float? v);
			value = v ?? 0f;
			return v.HasValue;
		}
	}
}
