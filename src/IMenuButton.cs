/// <summary>
/// A button that opens a menu window through MenuManager.
/// </summary>
public interface IMenuButton
{
	void OnClick();

	void SetProperties(MenuWindow _window, MenuNode _node);
}
