/*
 * Fills the player panel when enabled. It shows the profile display name, the icon of the user's
 * current vehicle, and the won and lose counts from GameManager statics.
 */
using UnityEngine;


public class PlayerInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel username;
    [SerializeField]
    private UISprite vehicleSprite;

    [SerializeField]
    private UILabel won;
    [SerializeField]
    private UILabel lose;

    void OnEnable()
    {
        username.text = GameManager.Instance.profile.display_name;

        GameManager.Instance.SetVehicleIcon(GameManager.Instance.GetUserCurrentVehicle().vehicleId, vehicleSprite);


        won.text = Custom.ToString(GameManager.Instance.statics.won, false, false);
        lose.text = Custom.ToString(GameManager.Instance.statics.lose, false, false);
    }
}
