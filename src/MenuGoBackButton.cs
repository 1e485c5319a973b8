/*
 * On click, navigates back through MenuManager's GoBack.
 */
using UnityEngine;

public class MenuGoBackButton : MonoBehaviour
{
	private void OnClick()
	{
		MenuManager.Instance.GoBack(true);
	}
}
