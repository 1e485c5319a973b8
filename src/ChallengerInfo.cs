/*
 * Fills the challenger panel when enabled. It shows the profile display name, the vehicle icon for
 * the current challenger game's vehicle id, and the won and lose counts from GameManager statics.
 */
using UnityEngine;

public class ChallengerInfo : MonoBehaviour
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
        var c = GameManager.Instance.currentChallengerGame;

        username.text = GameManager.Instance.profile.display_name;

        GameManager.Instance.SetVehicleIcon(c.vehicle_id,vehicleSprite);

        won.text = Custom.ToString(GameManager.Instance.statics.won, false, false);
        lose.text = Custom.ToString(GameManager.Instance.statics.lose, false, false);
    }
}
