using UnityEngine;

/// <summary>
/// Garaj menusunde bir sonraki upgrade levelini satin alma fonksiyonunu cagirir.
/// </summary>
public class GarageAcceptUpgradeButton : MonoBehaviour 
{    
    [SerializeField]
    UILabel priceLabel;

    private VehicleSpec upgradeSpec;
    private Vehicle currentVehicle;

    private int lastLevel;
    
    void OnEnable()
    {
        currentVehicle = GarageBase.Instance.currentVehicle;

        // The next level is the stored last upgrade plus one.
        lastLevel = GameManager.Instance.GetUserVehicleLastUpgrade(currentVehicle.vehicleId);
        lastLevel++;

        // With no further level the upgrade view closes instead of showing a price.
        if (lastLevel < currentVehicle.upgrades.Length)
        {
            upgradeSpec = currentVehicle.upgrades[lastLevel];//burasi koruma icin var 
            priceLabel.text = Custom.ToCurrency(upgradeSpec.price);
        }
        else
        {
            GarageUIManager.Instance.Upgrade(false);
        }
    }

    void OnClick()
    {
        // When an upgrade is no longer allowed, the click only leaves the upgrade view.
        if (GarageBase.Instance.canUpgrade)//bu clause'a girmemesi icin zaten UI ekranda buton gozukmuyor olmasi gerekiyordu, ama her ihtimale karsi ekliyorum
        {
            // The upgrade recorded is lastLevel, the spec whose price is charged; a false
            // result is reported as lack of funds.
            if (GameManager.Instance.UpgradeVehicle(currentVehicle.vehicleId, lastLevel, upgradeSpec.price, upgradeSpec.priceType))
            {
                GarageUIManager.Instance.Upgrade(false);
                GarageBase.Instance.ShowFxUpgrade(true);

                // Analytics failures are ignored so they cannot undo a finished purchase.
                try
                {
                    FirebaseManager.Instance.VehicleUpgraded(currentVehicle.vehicleId, currentVehicle.level, upgradeSpec.price);
                }
                catch
                {

                }
            }
            else
            {
                TopMsgUI.Instance.Message(TopMsgType.Error, "error_title", "insufficient_funds", string.Empty, true);
            }
        }
        else
        {
            GarageUIManager.Instance.Upgrade(false);
        }
    }

}
