/// <summary>
/// A button that opens a menu window through MenuManager.
/// </summary>
public interface IMenuButton
{
}
