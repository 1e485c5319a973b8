/// <summary>
/// Which copy of the progress a progress window shows.
/// </summary>
public enum SyncType
{
	Local,
	Cloud
}
