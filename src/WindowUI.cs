using UnityEngine;

/// <summary>
/// A menu window that MenuManager can open: MenuButton reads its window data, and MenuTree
/// points that data back at itself.
/// </summary>
public class WindowUI : MonoBehaviour
{
	/// <summary>
	/// Made at once, so MenuTree.OnValidate and MenuButton.Awake always find an object to use.
	/// </summary>
	public MenuWindow window = new MenuWindow();
}
