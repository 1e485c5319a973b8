/// <summary>
/// State of a replay recorder.
/// </summary>
public enum RecordingState
{
	Stopped,
	Recording
}
