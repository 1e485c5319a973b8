/// <summary>
/// Social sign-in source of a profile or friend; the name is sent to the server as "source" and parsed back with Enum.Parse.
/// </summary>
public enum SocialMediaName
{
	GameServices,
	Facebook
}
