using UnityEngine;

/// <summary>
/// Drives a car along a recorded ReplayObject: each frame the car is put where the recording had
/// it at the time played so far, between the two snapshots around that time. The replay scene
/// starts it with ReplayState.Playback and sends it back to the start with Initialize; the ghost
/// of a challenge starts when the round is Started and goes back to the start with Initialize.
/// At the end of the recording the car stays on the last snapshot and, unless it is an AI car,
/// PlaybackFinished is raised. A replayer that was never prepared does nothing.
/// </summary>
public class ObjectReplayer : MonoBehaviour
{
	private ReplayObject replayObject;
	private int frameCount;
	private int frameInd;
	private float playTime;
	private bool isPlaying;
	private bool finished;
	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		Delegates.OnReplayStateChanged += OnReplayStateChanged;
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}

	void OnDisable()
	{
		Delegates.OnReplayStateChanged -= OnReplayStateChanged;
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
	}

	/// <summary>
	/// Only snapshots that have a time can be played. The car is moved by the replay alone, so its
	/// body no longer takes part in physics.
	/// </summary>
	public void PrepareReplay(ReplayObject _replayObject)
	{
		if (myTransform == null)
			myTransform = transform;

		replayObject = _replayObject;
		frameCount = 0;
		if (replayObject != null && replayObject.snapshots != null && replayObject.times != null)
			frameCount = Mathf.Min(replayObject.snapshots.Count, replayObject.times.Count);

		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
			body.isKinematic = true;

		Restart();
	}

	/// <summary>
	/// Back to the first snapshot, waiting for the start.
	/// </summary>
	public void Restart()
	{
		isPlaying = false;
		finished = false;
		playTime = 0f;
		frameInd = 0;
		if (frameCount > 0)
			SetPose(0, 0, 0f);
	}

	void OnReplayStateChanged(ReplayState state)
	{
		if (replayObject == null)
			return;

		if (state == ReplayState.Initialize)
			Restart();
		else if (state == ReplayState.Playback)
			Play();
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (replayObject == null)
			return;

		if (state == LevelState.Initialize)
			Restart();
		else if (state == LevelState.Started)
			Play();
	}

	/// <summary>
	/// Starting a replay that is running or has ended (a round resumed after a revive) changes
	/// nothing. A recording with nothing to play ends at once.
	/// </summary>
	void Play()
	{
		if (isPlaying || finished)
			return;
		if (frameCount == 0)
		{
			Finish();
			return;
		}
		isPlaying = true;
	}

	void Update()
	{
		if (!isPlaying)
			return;

		playTime += Time.deltaTime;

		float startTime = replayObject.times[0];
		while (frameInd < frameCount - 1 && replayObject.times[frameInd + 1] - startTime <= playTime)
			frameInd++;

		if (frameInd >= frameCount - 1)
		{
			SetPose(frameCount - 1, frameCount - 1, 0f);
			Finish();
			return;
		}

		float fromTime = replayObject.times[frameInd] - startTime;
		float toTime = replayObject.times[frameInd + 1] - startTime;
		float t = (toTime > fromTime) ? (playTime - fromTime) / (toTime - fromTime) : 1f;
		SetPose(frameInd, frameInd + 1, t);
	}

	void SetPose(int from, int to, float t)
	{
		Snapshot a = replayObject.snapshots[from];
		Snapshot b = replayObject.snapshots[to];
		if (a == null || b == null)
			return;
		myTransform.position = Vector3.Lerp(a.position, b.position, t);
		myTransform.rotation = Quaternion.Slerp(a.rotation, b.rotation, t);
	}

	void Finish()
	{
		isPlaying = false;
		finished = true;
		if (replayObject.racerType == RacerType.AI)
			return;
		if (Delegates.OnReplayStateChanged != null)
			Delegates.OnReplayStateChanged(ReplayState.PlaybackFinished);
	}
}
