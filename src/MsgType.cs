/// <summary>
/// Inbox message kind; the inbox holds one message per kind.
/// </summary>
public enum MsgType
{
	NewChallenge,
	ChallengeResult
}
