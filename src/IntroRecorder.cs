using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Development tool on the player car: records the car's drive at the start of a round, from the
/// spawn point (Initialize) until the player gets the car (Started), and puts it into the car's
/// Vehicle.introData, which IntroReplayer plays from the next round on. Snapshots are relative to
/// the pose where the drive begins, every recordInterval seconds. CachedComponents keeps it enabled
/// only for a car that has no intro yet. A round that ends before it is Started keeps no recording.
/// </summary>
public class IntroRecorder : MonoBehaviour
{
	[SerializeField]
	private float recordInterval = 0.05f;

	private List<Snapshot> snapshots = new List<Snapshot>();
	private List<float> times = new List<float>();
	private float recordTime;
	private float nextSampleTime;
	private bool isRecording;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}

	void OnDisable()
	{
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
		isRecording = false;
	}

	void OnLevelStateChanged(LevelState state)
	{
		switch (state)
		{
			case LevelState.Initialize:
				StartRecording();
				break;
			case LevelState.BeforeRace:
			case LevelState.NotStarted:
			case LevelState.Ready:
				break;
			case LevelState.Started:
				FinishRecording();
				break;
			default:
				isRecording = false;
				break;
		}
	}

	void FixedUpdate()
	{
		if (!isRecording)
			return;

		recordTime += Time.deltaTime;
		// The small margin keeps rounding of the summed steps from putting a sample off by a step.
		if (recordTime >= nextSampleTime - 0.001f)
			Sample();
	}

	void StartRecording()
	{
		isRecording = false;
		if (CachedComponents.Instance == null || CachedComponents.Instance.playerTransform != myTransform)
			return;

		originPosition = myTransform.position;
		originRotation = myTransform.rotation;
		snapshots = new List<Snapshot>();
		times = new List<float>();
		recordTime = 0f;
		isRecording = true;
		Sample();
	}

	void FinishRecording()
	{
		if (!isRecording)
			return;
		// The pose at the hand-over is the last snapshot; one taken at this very time is replaced.
		if (times[times.Count - 1] >= recordTime)
			snapshots[snapshots.Count - 1] = TakeSnapshot();
		else
			Sample();
		isRecording = false;

		Vehicle vehicle = CachedComponents.Instance.vehicleBase;
		if (vehicle == null)
			return;
		VehicleIntroData introData = new VehicleIntroData();
		introData.snapshots = snapshots;
		introData.times = times;
		vehicle.introData = introData;
		Custom.DebugLog("Intro kaydedildi: " + snapshots.Count + " kare, " + recordTime + " sn");
	}

	void Sample()
	{
		snapshots.Add(TakeSnapshot());
		times.Add(recordTime);
		nextSampleTime = recordTime + recordInterval;
	}

	Snapshot TakeSnapshot()
	{
		Quaternion toLocal = Quaternion.Inverse(originRotation);
		return new Snapshot(toLocal * (myTransform.position - originPosition), toLocal * myTransform.rotation);
	}
}
