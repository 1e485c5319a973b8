/*
 * Switches the garage between its default, upgrade and paint views. Upgrade and Paint each turn
 * one mode on or off and force the other off, and the shown visual follows the flags. The specs
 * panel is shown outside paint mode and is told whether upgrade mode is on.
 */
using UnityEngine;

public class GarageUIManager : MonoBehaviour 
{	
	public static GarageUIManager Instance;
	
	public bool isUpgradeMode;
	public bool isPaintMode;
    [SerializeField]
    GameObject loadingScreen;

    [SerializeField]
    GameObject defaultVisual;

    [SerializeField]
    GameObject upgradeVisual;

    [SerializeField]
    GameObject paintVisual;

    [SerializeField]
    GarageVehicleSpecs specs;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        loadingScreen.SetActive(false);
    }

    public void SetVisuals(bool _isUpgradeMode, bool _isPaintMode)
    {	
		isUpgradeMode = _isUpgradeMode;
		isPaintMode = _isPaintMode;

        // Each visual is deactivated before being set, so one that stays active is re-enabled and
        // its OnEnable runs again, refreshing it for the current car.
        defaultVisual.SetActive(false);
        defaultVisual.SetActive(!isUpgradeMode && !isPaintMode);
		
		upgradeVisual.SetActive(false);
        upgradeVisual.SetActive(isUpgradeMode && !isPaintMode);

		paintVisual.SetActive(false);
        // If both flags were true, none of the three visuals would show.
        paintVisual.SetActive(!isUpgradeMode && isPaintMode);

        specs.gameObject.SetActive(false);

        if (!isPaintMode)
        {
            specs.gameObject.SetActive(true);
            specs.Show(isUpgradeMode);
        }
    }

    public void Upgrade(bool setToUpgradeMode)
    {        
        SetVisuals(setToUpgradeMode, false);
    }

    public void Paint(bool setToPaintMode)
    {        
        SetVisuals(false, setToPaintMode);
    }

    /// <summary>
    /// Shows the loading screen and disables this object; the next OnEnable hides the loading
    /// screen again.
    /// </summary>
    public void OnLevelLoading()
    {
        loadingScreen.SetActive(true);
        gameObject.SetActive(false);
    }
}
