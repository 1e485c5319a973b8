using UnityEngine;

/// <summary>
/// Plays the player car's intro drive at the start of a round, while its inputs are locked. The
/// snapshots of a VehicleIntroData are relative to the car's pose where the drive begins (as
/// IntroRecorder takes them), so one intro fits every spawn point: PrepareIntro is called once the
/// car stands on its spawn point, and each frame the car is put where the intro had it at the time
/// played so far. The intro ends at its last snapshot, or when the round is Started (or ended)
/// before that; the car's body is left out of physics only while the intro plays.
/// </summary>
public class IntroReplayer : MonoBehaviour
{
	private VehicleIntroData introData;
	private int frameCount;
	private int frameInd;
	private float playTime;
	private bool isPlaying;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private Rigidbody body;
	private bool bodyWasKinematic;
	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
		body = GetComponent<Rigidbody>();
	}

	void OnEnable()
	{
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}

	void OnDisable()
	{
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
		StopIntro();
	}

	public void PrepareIntro(VehicleIntroData _introData)
	{
		if (myTransform == null)
		{
			myTransform = transform;
			body = GetComponent<Rigidbody>();
		}

		StopIntro();

		introData = _introData;
		frameCount = 0;
		if (introData != null && introData.snapshots != null && introData.times != null)
			frameCount = Mathf.Min(introData.snapshots.Count, introData.times.Count);
		if (frameCount == 0)
			return;

		originPosition = myTransform.position;
		originRotation = myTransform.rotation;
		playTime = 0f;
		frameInd = 0;
		isPlaying = true;
		if (body != null)
		{
			bodyWasKinematic = body.isKinematic;
			body.isKinematic = true;
		}
		SetPose(0, 0, 0f);
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (state != LevelState.Initialize && state != LevelState.BeforeRace &&
		    state != LevelState.NotStarted && state != LevelState.Ready)
			StopIntro();
	}

	void Update()
	{
		if (!isPlaying)
			return;

		playTime += Time.deltaTime;

		float startTime = introData.times[0];
		while (frameInd < frameCount - 1 && introData.times[frameInd + 1] - startTime <= playTime)
			frameInd++;

		if (frameInd >= frameCount - 1)
		{
			SetPose(frameCount - 1, frameCount - 1, 0f);
			StopIntro();
			return;
		}

		float fromTime = introData.times[frameInd] - startTime;
		float toTime = introData.times[frameInd + 1] - startTime;
		float t = (toTime > fromTime) ? (playTime - fromTime) / (toTime - fromTime) : 1f;
		SetPose(frameInd, frameInd + 1, t);
	}

	void SetPose(int from, int to, float t)
	{
		Snapshot a = introData.snapshots[from];
		Snapshot b = introData.snapshots[to];
		if (a == null || b == null)
			return;
		myTransform.position = originPosition + originRotation * Vector3.Lerp(a.position, b.position, t);
		myTransform.rotation = originRotation * Quaternion.Slerp(a.rotation, b.rotation, t);
	}

	void StopIntro()
	{
		if (!isPlaying)
			return;
		isPlaying = false;
		if (body != null)
			body.isKinematic = bodyWasKinematic;
	}
}
