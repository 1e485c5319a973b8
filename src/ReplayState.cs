/// <summary>
/// Playback state of a replay.
/// </summary>
public enum ReplayState
{
	Initialize,
	Ready,
	Playback,
	PlaybackFinished
}
