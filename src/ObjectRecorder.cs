using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the player's car for the replay and for the ghost of a challenge. While the round is
/// Started it takes a Snapshot of the car every recordInterval seconds of race time, with that
/// time; a new round starts a new recording. When the recording stops (the round finished, the
/// bonus stage finished, the time ran out or the game is over) the run so far goes to
/// GameManager.currentReplayData as the player of a new ReplayData. A revive resumes the same
/// recording, and the next stop hands it over again. Only the recorder that CachedComponents
/// registered as the player's records.
/// </summary>
public class ObjectRecorder : MonoBehaviour
{
	[SerializeField]
	private float recordInterval = 0.1f;

	private List<Snapshot> snapshots = new List<Snapshot>();
	private List<float> times = new List<float>();
	private float recordTime;
	private float nextSampleTime;
	private RecordingState recordingState = RecordingState.Stopped;
	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}

	/// <summary>
	/// A recording cut off this way (the race left before its end) is not handed over.
	/// </summary>
	void OnDisable()
	{
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
		SetState(RecordingState.Stopped);
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (!IsPlayerRecorder())
			return;

		switch (state)
		{
			case LevelState.Initialize:
				ClearRecording();
				break;
			case LevelState.Started:
				StartRecording();
				break;
			case LevelState.Timeout:
			case LevelState.RoundFinished:
			case LevelState.BonusRoundFinished:
			case LevelState.GameOver:
				StopRecording();
				break;
		}
	}

	bool IsPlayerRecorder()
	{
		return CachedComponents.Instance != null && CachedComponents.Instance.playerRecorder == this;
	}

	/// <summary>
	/// Race time runs only while recording, so the wait of a timeout is not part of the run.
	/// </summary>
	void FixedUpdate()
	{
		if (recordingState != RecordingState.Recording)
			return;

		recordTime += Time.deltaTime;
		// The small margin keeps rounding of the summed steps from putting a sample off by a step.
		if (recordTime >= nextSampleTime - 0.001f)
			Sample();
	}

	void ClearRecording()
	{
		SetState(RecordingState.Stopped);
		snapshots = new List<Snapshot>();
		times = new List<float>();
		recordTime = 0f;
		nextSampleTime = 0f;
	}

	void StartRecording()
	{
		if (recordingState == RecordingState.Recording)
			return;
		SetState(RecordingState.Recording);
		Sample();
	}

	/// <summary>
	/// The pose at the stop is the last snapshot; one taken at this very time is replaced by it.
	/// </summary>
	void StopRecording()
	{
		if (recordingState != RecordingState.Recording)
			return;
		if (times.Count > 0 && times[times.Count - 1] >= recordTime)
			snapshots[snapshots.Count - 1] = new Snapshot(myTransform.position, myTransform.rotation);
		else
			Sample();
		SetState(RecordingState.Stopped);
		HandOver();
	}

	void Sample()
	{
		snapshots.Add(new Snapshot(myTransform.position, myTransform.rotation));
		times.Add(recordTime);
		nextSampleTime = recordTime + recordInterval;
	}

	void SetState(RecordingState state)
	{
		if (recordingState == state)
			return;
		recordingState = state;
		if (Delegates.OnRecordingStateChanged != null)
			Delegates.OnRecordingStateChanged(state);
	}

	/// <summary>
	/// The replay gets copies of the lists, so a resumed recording does not change a run that was
	/// already handed over.
	/// </summary>
	void HandOver()
	{
		if (snapshots.Count == 0 || GameManager.Instance == null || LevelManager.Instance == null)
			return;

		UserVehicle car = LevelManager.Instance.playerCar;
		ReplayData replayData = new ReplayData();
		replayData.player = new ReplayObject(new List<Snapshot>(snapshots), new List<float>(times), car.vehicleId,
			car.currentPaintStyle, car.currentStyleId, RacerType.Player);
		GameManager.Instance.currentReplayData = replayData;
		Custom.DebugLog("Replay kaydedildi: " + snapshots.Count + " kare, " + recordTime + " sn");
	}
}
