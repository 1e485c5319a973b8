/*
 * Runs the garage showroom. On the first enable it builds one hidden showroom object for each car
 * in the database. It then picks which cars can be browsed: only the current mode's cars when a
 * mode is set, otherwise all of them. One car is shown at a time by index; every switch hides the
 * old car, shows the new one, re-applies its paint and returns the UI to its default view. The
 * public properties all answer for currentVehicle, so they are only meaningful once OnEnable has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageBase : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; the buttons and panels reach the garage only through this field.
    /// </summary>
    public static GarageBase Instance;

    [SerializeField]
    private Transform vehiclesContainer;

    [HideInInspector]
    public Vehicle currentVehicle;

    [HideInInspector]
    public int currentVehicleInd;

    /// <summary>
    /// The browsable list, rebuilt on every enable; currentVehicleInd indexes into it.
    /// </summary>
    [HideInInspector]
    public List<Vehicle> currentVehicles = new List<Vehicle>();

    private List<Vehicle> allVehicles = new List<Vehicle>();

    /// <summary>
    /// True when GameManager has a currentModeCore; it chooses the mode-only list and changes how
    /// canPaintVehicle and canSelectAndGo answer.
    /// </summary>
    private bool onlyModeSpecialCars;
    
    /// <summary>
    /// Makes the showroom objects get instantiated once for this component's lifetime; later
    /// enables only hide them.
    /// </summary>
    private bool vehiclesCreated;    

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // The index is reset before the list is rebuilt, so a stale index from the previous list
        // is not kept when the last selected car is not found.
        currentVehicleInd = 0;

        onlyModeSpecialCars = GameManager.Instance.currentModeCore != null;

        CreateVehicles();

        Vehicle lastSelectedVeh = GameManager.Instance.GetUserCurrentVehicleDetails();

        // If the player's last chosen car is not in the shown list (for example in a mode-only
        // view), the car at index 0 is shown.
        if (lastSelectedVeh != null && currentVehicles != null && currentVehicles.Contains(lastSelectedVeh))
        {
            currentVehicleInd = currentVehicles.IndexOf(lastSelectedVeh);        
        }

        EnableCurrentVehicle();
    }

    /// <summary>
    /// Garage objects are created once and only hidden on later enables. A missing prefab logs an
    /// error and that car is left without a garage object.
    /// </summary>
    void CreateVehicles()
    {
        // The copied list holds the same Vehicle objects as the database, so the garageObj and
        // vehicleStyleScript assignments below land on the database entries themselves.
        allVehicles = new List<Vehicle>(GameManager.Instance.vehicleDB.vehicleList);

        if (vehiclesCreated)
        {
            // Every previously created object is hidden here, so that only the car enabled
            // afterwards is visible.
            for (int i = 0; i < allVehicles.Count; i++)
            {                
                if (allVehicles[i].garageObj != null)
                {
                    allVehicles[i].garageObj.SetActive(false);
                }
                else
                {
                    Custom.LogError(allVehicles[i].firstName + " " + allVehicles[i].lastName + " garaj objesi yok");
                }
            }
        }
        else
        {
            for (int i = 0; i < allVehicles.Count; i++)
            {
                if (allVehicles[i].garagePrefab == null)
                {
                    Custom.LogError(allVehicles[i].firstName + " " + allVehicles[i].lastName + " garaj prefabı yok");
                    continue;
                }

                GameObject vehObj = Custom.CreateObject(allVehicles[i].garagePrefab, vehiclesContainer);
                // The new object takes the local position and rotation authored on its prefab, so
                // each car sits inside the container where its prefab places it.
                vehObj.transform.localPosition = allVehicles[i].garagePrefab.transform.localPosition;
                vehObj.transform.localRotation = allVehicles[i].garagePrefab.transform.localRotation;

                allVehicles[i].garageObj = vehObj;
                allVehicles[i].vehicleStyleScript = vehObj.GetComponent<SetVehicleStyle>();

                vehObj.SetActive(false);
            }

            vehiclesCreated = true;
        }

        if (onlyModeSpecialCars)
        {
            // The mode-only list follows the order of the mode's VehicleObj entries.
            VehicleObj[] vehicles = GameManager.Instance.currentModeCore.vehicles;
            currentVehicles = new List<Vehicle>();

            for (int i = 0; i < vehicles.Length; i++)
            {
                currentVehicles.Add(vehicles[i].vehicle);
            }
        }
        else
        {
            currentVehicles = new List<Vehicle>(allVehicles);
        }
    }

    void EnableCurrentVehicle()
    {
        // SpinGarage is reset before each car appears, so every car starts from the reset view.
        SpinGarage.Instance.Reset();

        // With an empty list, the method logs an error and returns, and currentVehicle keeps its
        // previous value.
        if(currentVehicles == null || currentVehicles.Count == 0)
        {
            Custom.LogError("Hiç araba oluşturalamadı, veritabanı boş.");
            return;
        }

        currentVehicle = currentVehicles[currentVehicleInd];
        currentVehicle.garageObj.SetActive(true);

        DefaultVehicleStyle();

        // Showing any car always returns the UI to the default view, with upgrade and paint modes
        // both off.
        GarageUIManager.Instance.SetVisuals(false, false);
    }

    /// <summary>
    /// oyun ilk acilis oldugu zaman satin alinmis arabanin boya ve sticker bilgileri garaj da gosterilmiyor default hali geliyordu onun
    /// onune gecmek icin bu fonksiyonu yazdim.
    /// </summary>
    public void DefaultVehicleStyle()
    {        
        // An unowned car is previewed in the color from FindFreeVehicleColor. An owned car shows
        // its saved color or sticker. An owned car with no UserVehicle record, or with another
        // style type, gets nothing applied and keeps its current look.
        if (!isOwned)//arac daha önce es gecilmiş ve garajda secili halde birakılmış
        {
            SetVehiclePaintStyle(VehiclePaintStyle.Color, GameManager.Instance.FindFreeVehicleColor(currentVehicle.vehicleId));
        }
        else
        {
            UserVehicle userVehicle = GameManager.Instance.GetUserVehicleById(currentVehicle.vehicleId);

            if (userVehicle != null)
            {
                if (userVehicle.currentPaintStyle == VehiclePaintStyle.Color)
                {
                    SetVehiclePaintStyle(VehiclePaintStyle.Color, userVehicle.currentStyleId);
                }
                else if (userVehicle.currentPaintStyle == VehiclePaintStyle.Sticker)
                {
                    SetVehiclePaintStyle(VehiclePaintStyle.Sticker, userVehicle.currentStyleId);
                }
            }
        }
    }

    void DisableCurrentVehicle()
    {
        // This reads the car at the current index, so it must run before the index changes in
        // NextVehicle and PrevVehicle.
        currentVehicle = currentVehicles[currentVehicleInd];
        currentVehicle.garageObj.SetActive(false);

        // The upgrade effect is turned off, so it does not carry over to the next car.
        ShowFxUpgrade(false);
    }

    public void NextVehicle()
    {
        // Wraps around; with 5 cars at index 4, newInd is 5, which becomes 0.
        int newInd = currentVehicleInd + 1;
        if (newInd >= currentVehicles.Count)
        {
            newInd = 0;
        }

        DisableCurrentVehicle();
        currentVehicleInd = newInd;
        EnableCurrentVehicle();
    }

    public void PrevVehicle()
    {
        // Wraps around; with 5 cars at index 0, newInd is -1, which becomes 4.
        int newInd = currentVehicleInd - 1;
        if (newInd < 0)
        {
            newInd = currentVehicles.Count - 1;
        }

        DisableCurrentVehicle();
        currentVehicleInd = newInd;
        EnableCurrentVehicle();
    }

    #region interfaces (public)

    /// <summary>
    /// In a mode's garage, owning the car is enough. In the full garage, the car must also be the
    /// player's selected car.
    /// </summary>
    public bool canPaintVehicle
    {
        get 
        {
            if (onlyModeSpecialCars)
            {
                return isOwned;
            }
            else
            {
                return isVehicleSelected;
            }
        }
    }

    public bool canSelectAndGo
    {
        // True only for owned cars, and only in a mode's garage.
        get // && garajdaki modeda açık bir vehicle ise true, digerleri için false dönmeli
        {
            return isOwned && onlyModeSpecialCars;
        }
    }

    public bool isVehicleSelected
    {
        // True when the car is owned and its id equals the inventory's currentVehicleId.
        get { return isOwned && currentVehicle.vehicleId.Equals(GameManager.Instance.vehicleInventory.currentVehicleId); }
    }

    public bool isOwned
    {
        get { return GameManager.Instance.HasVehicle(currentVehicle.vehicleId); }
    }

    /// <summary>
    /// The last upgrade index must be below the final index of upgrades, so the next level (last +
    /// 1) exists. With 4 upgrades, a last upgrade of 2 gives 2 &lt; 3, true; a last upgrade of 3
    /// gives false.
    /// </summary>
    public bool canUpgrade 
    {
        get 
        { 
            if(!canPaintVehicle || !isOwned)
            {
                return false;
            }

            int lastUpgrade = GameManager.Instance.GetUserVehicleLastUpgrade(currentVehicle.vehicleId);
            return lastUpgrade < currentVehicle.upgrades.Length - 1;
        }
    }

    #endregion interfaces

    //Secili aracin style'ini istenen elemente degistirir.
    public void SetVehiclePaintStyle(VehiclePaintStyle _paintStyle, int _paintStyleInd)
    {
        // Each branch checks the index against its array and that the needed material is set. If a
        // check fails, it logs an error and leaves the car's current look.
        if (_paintStyle == VehiclePaintStyle.Sticker)//sticker(etiket/pullu rally) secilmisse
        {
            if (currentVehicle.stickers != null && currentVehicle.stickers.Length > _paintStyleInd)
            {
                if (currentVehicle.stickers[_paintStyleInd].mat != null)
                {
                    currentVehicle.vehicleStyleScript.SetStyle(currentVehicle.stickers[_paintStyleInd].mat);
                }
                else
                {
                    Debug.LogError(currentVehicle.firstName + " " + currentVehicle.lastName + " => rally materiali eksik.");
                }
            }
            else
            {
                // The message reports the 1-based count of styles that was asked for.
                Debug.LogError(currentVehicle.firstName + " " + currentVehicle.lastName + " => " +
                    (_paintStyleInd + 1) + " sayıda stil yok.");
            }
        }
        else if (_paintStyle == VehiclePaintStyle.Color)//boya rengi secilmisse
        {
            if (currentVehicle.colors.Length > _paintStyleInd)
            {
                if (currentVehicle.defaultMaterial != null)
                {
                    // A color is applied by tinting the car's defaultMaterial through
                    // SetVehicleStyle.SetColor.
                    currentVehicle.vehicleStyleScript.SetColor(currentVehicle.colors[_paintStyleInd].color, currentVehicle.defaultMaterial);
                }
                else
                {
                    Custom.LogError(currentVehicle.firstName + " " + currentVehicle.lastName + " => default (renk)  materiali eksik.");
                }
            }
            else
            {
                Custom.LogError(currentVehicle.firstName + " " + currentVehicle.lastName + " => " +
                    (_paintStyleInd + 1) + " sayıda renk yok.");
            }
        }        
    }

    public void ShowFx()
    {
        // Looks up VehicleVisualsFX on the shown car's object on each call.
        currentVehicle.garageObj.GetComponent<VehicleVisualsFX>().ShowFX(true);
    }

    /// <summary>
    /// Defaults to showing the effect; DisableCurrentVehicle passes false to clear it when leaving
    /// a car.
    /// </summary>
    public void ShowFxUpgrade(bool show = true)
    {
        currentVehicle.garageObj.GetComponent<VehicleVisualsFX>().ShowUpgradeFX(show);
    }

}
