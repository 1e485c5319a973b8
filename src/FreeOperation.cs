/// <summary>
/// Free reward kind of the store. The names match the server strings and the numbers are saved in
/// the used free products list, so they must not change.
/// </summary>
public enum FreeOperation
{
	FBLike = 0,
	FBOfficialLike = 1,
	TwitterFollow = 2,
	InstagramFollow = 3
}
