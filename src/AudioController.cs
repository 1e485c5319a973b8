using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Boot-scene sound service kept across scenes: the soundtrack of the menu and of the races, the
/// UI sounds, the race and achievement sounds and the drift and crowd loops. It keeps the
/// player's options: music, sound effects and UI sounds each have their switch, and every sound
/// plays at the options' volume. A sound whose clip is not set is skipped.
/// </summary>
public class AudioController : MonoBehaviour
{
	public static AudioController Instance;

	[Header("Soundtrack")]
	[SerializeField]
	private AudioClip menuSoundtrack;
	[SerializeField]
	private AudioClip levelSoundtrack;
	/// <summary>
	/// Share of the volume the soundtrack keeps while it is turned down (round end, time up).
	/// </summary>
	[SerializeField]
	[Range(0f, 1f)]
	private float decreasedSoundtrackVolume = 0.3f;

	[Header("UI")]
	[SerializeField]
	private AudioClip errorMsgClip;
	[SerializeField]
	private AudioClip coinClip;
	[SerializeField]
	private AudioClip flipClip;
	[SerializeField]
	private AudioClip paintClip;
	[SerializeField]
	private AudioClip unlockClip;

	[Header("Race")]
	[SerializeField]
	private AudioClip roundInClip;
	[SerializeField]
	private AudioClip roundOutClip;
	[SerializeField]
	private AudioClip getReadyClip;
	[SerializeField]
	private AudioClip goClip;
	[SerializeField]
	private AudioClip checkpointClip;
	[SerializeField]
	private AudioClip dubaClip;
	[SerializeField]
	private AudioClip roundFinishedClip;
	[SerializeField]
	private AudioClip timeUpClip;
	[SerializeField]
	private AudioClip driftingLoop;
	[SerializeField]
	private AudioClip crowdClappingLoop;

	[Header("Achievement")]
	[SerializeField]
	private AudioClip achievementUnlockedClip;

	private AudioSource soundtrackSource;
	private AudioSource uiSource;
	private AudioSource fxSource;
	private AudioSource driftSource;
	private AudioSource crowdSource;

	private bool soundtrackDecreased;

	void Awake()
	{
		// A second copy from a reloaded boot scene destroys itself so Instance stays the first one.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		soundtrackSource = CreateSource(true);
		uiSource = CreateSource(false);
		fxSource = CreateSource(false);
		driftSource = CreateSource(true);
		crowdSource = CreateSource(true);
	}

	void OnEnable()
	{
		// A copy that is destroying itself has no sources, so it must not listen.
		if (Instance != this)
		{
			return;
		}
		Delegates.OnSoundtrackStateChanged += OnSoundtrackStateChanged;
		Delegates.OnSoundFxStateChanged += OnSoundFxStateChanged;
		Delegates.OnUISoundStateChanged += OnUISoundStateChanged;
		Delegates.OnVolumeChanged += OnVolumeChanged;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDisable()
	{
		Delegates.OnSoundtrackStateChanged -= OnSoundtrackStateChanged;
		Delegates.OnSoundFxStateChanged -= OnSoundFxStateChanged;
		Delegates.OnUISoundStateChanged -= OnUISoundStateChanged;
		Delegates.OnVolumeChanged -= OnVolumeChanged;
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void Start()
	{
		if (Instance != this)
		{
			return;
		}
		PlaySoundtrack(menuSoundtrack);
	}

	// ############################################ UI ################################################

	public void ErrorMsg(bool play)
	{
		PlayUI(errorMsgClip, play);
	}

	public void Coin(bool play)
	{
		PlayUI(coinClip, play);
	}

	public void Flip(bool play)
	{
		PlayUI(flipClip, play);
	}

	public void Paint()
	{
		PlayUI(paintClip, true);
	}

	public void Unlock()
	{
		PlayUI(unlockClip, true);
	}

	// ############################################ RACE ##############################################

	public void RoundIn()
	{
		PlayFx(roundInClip, true);
	}

	public void RoundOut()
	{
		PlayFx(roundOutClip, true);
	}

	public void GetReady()
	{
		PlayFx(getReadyClip, true);
	}

	public void Go()
	{
		PlayFx(goClip, true);
	}

	public void Checkpoint(bool play)
	{
		PlayFx(checkpointClip, play);
	}

	public void PlayDuba(bool play)
	{
		PlayFx(dubaClip, play);
	}

	public void RoundFinished(bool play)
	{
		PlayFx(roundFinishedClip, play);
	}

	public void TimeUp(bool play = true)
	{
		PlayFx(timeUpClip, play);
	}

	/// <summary>
	/// The drift loop runs from Drifting(true) until Drifting(false).
	/// </summary>
	public void Drifting(bool on)
	{
		SetLoop(driftSource, driftingLoop, on);
	}

	/// <summary>
	/// The crowd claps from CrowdClapping(true) (round end) until CrowdClapping(false).
	/// </summary>
	public void CrowdClapping(bool on)
	{
		SetLoop(crowdSource, crowdClappingLoop, on);
	}

	// ######################################### ACHIEVEMENT ##########################################

	public void AchievementUnlocked(bool play)
	{
		PlayFx(achievementUnlockedClip, play);
	}

	// ########################################## SOUNDTRACK ##########################################

	/// <summary>
	/// Turns the soundtrack down (true: results, time up, game over) or back to the full volume.
	/// </summary>
	public void DecreaseLevelSoundtrackVolume(bool decrease = true)
	{
		soundtrackDecreased = decrease;
		ApplySoundtrackVolume();
	}

	/// <summary>
	/// Silences everything, soundtrack included, before a scene is left; the next scene starts
	/// its own soundtrack.
	/// </summary>
	public void StopAll()
	{
		soundtrackSource.Stop();
		uiSource.Stop();
		fxSource.Stop();
		driftSource.Stop();
		crowdSource.Stop();
	}

	// ########################################## OPTIONS #############################################

	private void OnSoundtrackStateChanged(bool on)
	{
		if (on)
		{
			// Played here whatever the options say yet: GameManager may store the new value
			// after this listener has run.
			if (soundtrackSource.clip == null)
			{
				soundtrackSource.clip = menuSoundtrack;
			}
			if (!soundtrackSource.isPlaying && soundtrackSource.clip != null)
			{
				ApplySoundtrackVolume();
				soundtrackSource.Play();
			}
		}
		else
		{
			soundtrackSource.Stop();
		}
	}

	/// <summary>
	/// Turning the effects off also ends the loops that are running.
	/// </summary>
	private void OnSoundFxStateChanged(bool on)
	{
		if (!on)
		{
			fxSource.Stop();
			driftSource.Stop();
			crowdSource.Stop();
		}
	}

	private void OnUISoundStateChanged(bool on)
	{
		if (!on)
		{
			uiSource.Stop();
		}
	}

	private void OnVolumeChanged(float val)
	{
		ApplySoundtrackVolume(val);
		driftSource.volume = val;
		crowdSource.volume = val;
	}

	/// <summary>
	/// A race scene (the track GameManager loaded) gets the level soundtrack at full volume; any
	/// other scene the menu soundtrack.
	/// </summary>
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		bool race = GameManager.Instance != null && !string.IsNullOrEmpty(GameManager.Instance.levelTrackName) && scene.name == GameManager.Instance.levelTrackName;
		soundtrackDecreased = false;
		PlaySoundtrack(race ? levelSoundtrack : menuSoundtrack);
	}

	// ########################################### HELPERS ############################################

	/// <summary>
	/// Without GameManager (a track scene started on its own) every switch is on at full volume.
	/// </summary>
	private UserOptions options
	{
		get
		{
			return GameManager.Instance != null ? GameManager.Instance.options : null;
		}
	}

	private bool musicOn { get { return options == null || options.music; } }
	private bool soundFxOn { get { return options == null || options.soundFx; } }
	private bool uiSoundOn { get { return options == null || options.uiSound; } }
	private float volume { get { return options == null ? 1f : options.volume; } }

	private AudioSource CreateSource(bool loop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.loop = loop;
		return source;
	}

	private void PlayUI(AudioClip clip, bool play)
	{
		PlayOnce(uiSource, clip, play, uiSoundOn);
	}

	private void PlayFx(AudioClip clip, bool play)
	{
		PlayOnce(fxSource, clip, play, soundFxOn);
	}

	/// <summary>
	/// play false stops what that source is playing.
	/// </summary>
	private void PlayOnce(AudioSource source, AudioClip clip, bool play, bool switchOn)
	{
		if (!play)
		{
			source.Stop();
			return;
		}
		if (!switchOn || clip == null)
		{
			return;
		}
		source.PlayOneShot(clip, volume);
	}

	private void SetLoop(AudioSource source, AudioClip clip, bool on)
	{
		if (!on || !soundFxOn || clip == null)
		{
			source.Stop();
			return;
		}
		source.volume = volume;
		if (source.clip != clip || !source.isPlaying)
		{
			source.clip = clip;
			source.Play();
		}
	}

	/// <summary>
	/// The clip is kept even while music is off, so switching music on later plays the right one.
	/// </summary>
	private void PlaySoundtrack(AudioClip clip)
	{
		// The same soundtrack already playing goes on without a restart.
		if (clip != null && soundtrackSource.clip == clip && soundtrackSource.isPlaying)
		{
			ApplySoundtrackVolume();
			return;
		}
		soundtrackSource.Stop();
		soundtrackSource.clip = clip;
		ApplySoundtrackVolume();
		if (musicOn && clip != null)
		{
			soundtrackSource.Play();
		}
	}

	private void ApplySoundtrackVolume()
	{
		ApplySoundtrackVolume(volume);
	}

	private void ApplySoundtrackVolume(float baseVolume)
	{
		soundtrackSource.volume = soundtrackDecreased ? baseVolume * decreasedSoundtrackVolume : baseVolume;
	}
}
