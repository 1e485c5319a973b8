/// <summary>
/// Button action of an inbox message; stored as its number.
/// </summary>
public enum MsgAction
{
	None,
	GetChallenges,
	FollowTwitter,
	LikeFB,
	Rate
}
