using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The replay scene's counterpart of LevelManager, under ReplayModeNode. When the replay is Ready
/// it starts the playback (ReplayState.Playback, on the next frame). It keeps the timeline of the
/// playback: the time played so far and the index of the player recording's snapshot at that
/// time, raised through OnReplayTimelineValueChanged whenever the index moves on (the last one
/// when the playback has finished). The replayed player car (vehicleAudioController, set by
/// ReplayModeNode) sounds only during the playback.
/// </summary>
public class ReplayLevelManager : MonoBehaviour
{
	[HideInInspector]
	public VehicleAudioController vehicleAudioController;

	private ReplayState replayState = ReplayState.Initialize;
	private float playbackTime;
	private int recordingIndex;

	void OnEnable()
	{
		Delegates.OnReplayStateChanged += OnReplayStateChanged;
		replayState = ReplayState.Initialize;
		ResetTimeline();
		PauseAudio(true);
	}

	void OnDisable()
	{
		Delegates.OnReplayStateChanged -= OnReplayStateChanged;
		PauseAudio(true);
	}

	void OnReplayStateChanged(ReplayState state)
	{
		replayState = state;
		switch (state)
		{
			case ReplayState.Initialize:
				ResetTimeline();
				PauseAudio(true);
				break;
			case ReplayState.Ready:
				PauseAudio(true);
				break;
			case ReplayState.Playback:
				PauseAudio(false);
				break;
			case ReplayState.PlaybackFinished:
				PauseAudio(true);
				SetRecordingIndex(RecordingIndexAt(float.MaxValue));
				break;
		}
	}

	void Update()
	{
		if (replayState == ReplayState.Ready)
		{
			StartPlayback();
			return;
		}
		if (replayState != ReplayState.Playback)
			return;

		playbackTime += Time.deltaTime;
		SetRecordingIndex(RecordingIndexAt(playbackTime));
	}

	void SetRecordingIndex(int index)
	{
		if (index == recordingIndex)
			return;
		recordingIndex = index;
		RaiseTimeline();
	}

	void StartPlayback()
	{
		if (Delegates.OnReplayStateChanged != null)
			Delegates.OnReplayStateChanged(ReplayState.Playback);
	}

	void ResetTimeline()
	{
		playbackTime = 0f;
		recordingIndex = 0;
		RaiseTimeline();
	}

	void RaiseTimeline()
	{
		if (Delegates.OnReplayTimelineValueChanged != null)
			Delegates.OnReplayTimelineValueChanged(replayState, recordingIndex);
	}

	/// <summary>
	/// The last snapshot of the player recording whose time (counted from its first) has been
	/// reached; 0 without a recording.
	/// </summary>
	int RecordingIndexAt(float time)
	{
		if (GameManager.Instance == null || GameManager.Instance.currentReplayData == null ||
		    GameManager.Instance.currentReplayData.player == null)
			return 0;

		ReplayObject player = GameManager.Instance.currentReplayData.player;
		if (player.times == null || player.snapshots == null)
			return 0;
		int count = Mathf.Min(player.times.Count, player.snapshots.Count);
		if (count == 0)
			return 0;

		int index = recordingIndex;
		if (index >= count)
			index = count - 1;
		List<float> times = player.times;
		while (index < count - 1 && times[index + 1] - times[0] <= time)
			index++;
		return index;
	}

	void PauseAudio(bool paused)
	{
		if (vehicleAudioController != null)
			vehicleAudioController.PauseFMOD(paused);
	}
}
