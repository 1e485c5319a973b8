/// <summary>
/// Kind of banner shown by TopMsgUI.
/// </summary>
public enum TopMsgType
{
	Error,
	Info
}
