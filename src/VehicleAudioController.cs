using UnityEngine;

/// <summary>
/// Sounds of one car: the engine, whose pitch follows the revs of the gear it is in, the tyres
/// squealing as they slip on hard ground, the knock of a crash and the scrape while it rubs along
/// something. They follow the sound effects switch and volume of the options and are silent while
/// the car is paused. A sound whose clip is not set is skipped.
/// </summary>
public class VehicleAudioController : MonoBehaviour
{
	[SerializeField]
	private AudioClip engineClip;
	[SerializeField]
	private AudioClip skidClip;
	[SerializeField]
	private AudioClip crashClip;
	[SerializeField]
	private AudioClip scrapeClip;

	[SerializeField]
	private float idlePitch = 0.7f;
	[SerializeField]
	private float maxPitch = 1.8f;
	/// <summary>
	/// Engine volume while no gas is given, as a share of full volume.
	/// </summary>
	[SerializeField]
	private float idleVolume = 0.5f;
	/// <summary>
	/// Combined tyre slip (m/s) where the squeal starts and where it is at full volume.
	/// </summary>
	[SerializeField]
	private float skidSlipStart = 2f;
	[SerializeField]
	private float skidSlipFull = 6f;
	/// <summary>
	/// Impact speeds (m/s): below the first a crash makes no sound, at the second it is at full
	/// volume; the scrape follows the same scale.
	/// </summary>
	[SerializeField]
	private float crashSpeedMin = 2f;
	[SerializeField]
	private float crashSpeedFull = 20f;

	private VehicleController controller;
	private AudioSource engineSource;
	private AudioSource skidSource;
	private AudioSource crashSource;
	private AudioSource scrapeSource;

	private bool paused;
	private bool soundOn = true;
	private float volume = 1f;
	private bool scraping;
	private float scrapeVolume;

	void Awake()
	{
		controller = GetComponent<VehicleController>();
		if (controller != null)
			controller.computeExtendedTireData = true;

		engineSource = CreateSource(engineClip, true);
		skidSource = CreateSource(skidClip, true);
		crashSource = CreateSource(crashClip, false);
		scrapeSource = CreateSource(scrapeClip, true);
	}

	void OnEnable()
	{
		if (GameManager.Instance != null && GameManager.Instance.options != null)
		{
			soundOn = GameManager.Instance.options.soundFx;
			volume = GameManager.Instance.options.volume;
		}
		Delegates.OnSoundFxStateChanged += OnSoundFxStateChanged;
		Delegates.OnVolumeChanged += OnVolumeChanged;
	}

	void OnDisable()
	{
		Delegates.OnSoundFxStateChanged -= OnSoundFxStateChanged;
		Delegates.OnVolumeChanged -= OnVolumeChanged;
		StopLoops();
		scraping = false;
	}

	void OnSoundFxStateChanged(bool active)
	{
		soundOn = active;
	}

	void OnVolumeChanged(float val)
	{
		volume = val;
	}

	void Update()
	{
		if (paused || !soundOn || controller == null)
		{
			StopLoops();
			return;
		}

		engineSource.pitch = Mathf.Lerp(idlePitch, maxPitch, EngineRevs());
		SetLoop(engineSource, volume * (controller.gasPressed ? 1f : idleVolume));

		SetLoop(skidSource, volume * Mathf.InverseLerp(skidSlipStart, skidSlipFull, TyreSlip()));

		SetLoop(scrapeSource, scraping ? volume * scrapeVolume : 0f);
	}

	/// <summary>
	/// How far the car is through the speed range of its gear, 0 to 1; the whole speed range in
	/// reverse or without gears.
	/// </summary>
	float EngineRevs()
	{
		Keyframe[] gears = controller.gearFrames;
		int gear = controller.gearNum;
		if (gears == null || gears.Length == 0 || gear < 0 || gear >= gears.Length)
			return Mathf.Clamp01(Mathf.Abs(controller.curveSpeed));
		float low = gears[gear].time;
		float high = gear + 1 < gears.Length ? gears[gear + 1].time : 1f;
		return Mathf.Clamp01(Mathf.InverseLerp(low, high, controller.curveSpeed));
	}

	/// <summary>
	/// The largest slip of the wheels on the ground; soft ground (sand, grass) makes no squeal.
	/// </summary>
	float TyreSlip()
	{
		WheelData[] wheels = controller.wheelData;
		float slip = 0f;
		if (wheels == null)
			return slip;
		foreach (WheelData wheel in wheels)
		{
			if (wheel == null || !wheel.grounded)
				continue;
			if (wheel.groundMaterial != null && wheel.groundMaterial.surfaceType == GroundMaterial.SurfaceType.Soft)
				continue;
			slip = Mathf.Max(slip, wheel.combinedTireSlip);
		}
		return slip;
	}

	/// <summary>
	/// Silences the car while the game is paused, and lets it sound again after.
	/// </summary>
	public void PauseFMOD(bool setPaused)
	{
		paused = setPaused;
		if (paused)
			StopLoops();
	}

	public void CollisionEnter(Collision col)
	{
		if (paused || !soundOn || crashClip == null)
			return;
		float speed = col.relativeVelocity.magnitude;
		if (speed < crashSpeedMin)
			return;
		crashSource.PlayOneShot(crashClip, volume * Mathf.InverseLerp(crashSpeedMin, crashSpeedFull, speed));
	}

	public void CollisionStay(Collision col)
	{
		scraping = true;
		scrapeVolume = Mathf.InverseLerp(crashSpeedMin, crashSpeedFull, col.relativeVelocity.magnitude);
	}

	public void CollisionExit(Collision col)
	{
		scraping = false;
	}

	AudioSource CreateSource(AudioClip clip, bool loop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		return source;
	}

	/// <summary>
	/// A loop plays while its volume is above zero and stops at zero.
	/// </summary>
	void SetLoop(AudioSource source, float loopVolume)
	{
		if (source.clip == null)
			return;
		if (loopVolume <= 0f)
		{
			if (source.isPlaying)
				source.Stop();
			return;
		}
		source.volume = loopVolume;
		if (!source.isPlaying)
			source.Play();
	}

	void StopLoops()
	{
		if (engineSource == null)
			return;
		engineSource.Stop();
		skidSource.Stop();
		scrapeSource.Stop();
	}
}
