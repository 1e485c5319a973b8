/// <summary>
/// Direction of a server sync, sent to the server by name.
/// </summary>
public enum ServerSyncType
{
	Read,
	Write
}
