/// <summary>
/// Store platform an achievement is reported on.
/// </summary>
public enum SocialPlatform
{
	Both
}
