/*
 * Shows the profile display name once, when the component starts.
 */
using UnityEngine;

public class UserGuestWindowUI : MonoBehaviour 
{
	[SerializeField]UILabel username;

    void Start()
    {
        username.text = GameManager.Instance.profile.display_name;
    }
}
