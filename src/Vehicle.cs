/*
 * Serializable data records for vehicles: shop and price data, prefabs, camera anchor points,
 * colours, sticker styles, and technical specs that can be upgraded. Vehicle gathers these,
 * VehicleSpec wraps a VehicleLevelSpec with price and garage strings, and both spec classes offer
 * a Clone that copies fields from a default spec. CameraSettings finds missing camera anchors by
 * child name.
 */
using System;
using UnityEngine;

[Serializable]
public class Vehicle
{
    public string vehicleId;
    public string firstName;
    public string lastName;
    public int price;
    public PriceType priceType;
    public int stylePrice;
    public UIAtlas menuAtlas;
    public string menuSpriteName;
    
	[HideInInspector]
	public GameObject playerPrefab;
    public GameObject aiPrefab;
    public GameObject garagePrefab;
    public GameObject ghostPrefab;

    public CameraSettings cameraSettings;

    [HideInInspector]
    public GameObject garageObj;
    public GameObject sceneObj;
    public SetVehicleStyle vehicleStyleScript;
    public Material defaultMaterial;
    public Material lowMaterial;
    public VehicleStyle[] stickers;
    public VehicleColor[] colors;
    public int level;
    public int maxUpgradeLevel;
    public VehicleSpec defaultSpecs;
    /// <summary>
    /// Created in code so that values can be cloned into it; its Clone dereferences technicSpec, so
    /// that field must already exist.
    /// </summary>
    public VehicleSpec currentSpec = new VehicleSpec();
    public VehicleSpec[] upgrades;
    public VehicleIntroData introData;
}

[Serializable]
public class VehicleAI
{
	public string vehicleId;
    public GameObject prefab;
    public bool overtake;
    public int level;
    public VehicleLevelSpec technicSpec;
}

[Serializable]
public class CameraSettings
{
    public Transform frontViewPos;
    public Transform smoothFollowPos;
    public Transform backViewPos;




	/// <summary>
	/// Only anchors left null are searched for, so anchors assigned in the inspector are kept. A
	/// missing back or follow anchor is logged but leaves the field null, and a missing front
	/// anchor is not logged.
	/// </summary>
	public void Init(Transform m_transform)
	{
		if (frontViewPos == null)
		{
			frontViewPos = Custom.SearchHierarchyForBone(m_transform, "FrontViewPos");
		}
		if (backViewPos == null)
		{
			backViewPos = Custom.SearchHierarchyForBone(m_transform, "BackViewPos");
			if (backViewPos == null)
			{
				Debug.Log("BackViewPos yok");
			}
		}
		if (smoothFollowPos == null)
		{
			smoothFollowPos = Custom.SearchHierarchyForBone(m_transform, "DriverFrontPos");
			if (smoothFollowPos == null)
			{
				Debug.Log("smooth follow pos yok");
			}
		}
	}
}

[Serializable]
public class VehicleColor
{
    public string id;
    /// <summary>
    /// Colours default to opaque black rather than the all-zero transparent value.
    /// </summary>
    public Color color = new Color(0f, 0f, 0f, 1f);
    public Color buttonColor = new Color(0f, 0f, 0f, 1f);
    public int price;
    public PriceType priceType;

	public Rect lastRect;
}

[Serializable]
public class VehicleLevelSpec
{
    /// <summary>
    /// The Range attributes only limit inspector sliders; values set from code are not clamped.
    /// </summary>
    [Range(50, 250), Tooltip("Arabanın hızı km/h")]
    public float maxSpeed;
    [Range(1, 4)]
    public float driftLimit;
    [Range(0.1f, 5f)]
    public float driftPoint;
    [Range(0.3f, 1.5f)]
    public float extremumVal;
    [Range(0.5f, 2f), Tooltip("Buyuk deger max degere cabuk ulastirir")]
    public float extremumDamp;
	public float speedMultiplier;
    [Range(0.1f, 2)]
    public float timerMultiplier = 1f;
    public AnimationCurve motorCurve = new AnimationCurve();

	/// <summary>
	/// Copies field by field, but motorCurve is copied as a reference, so both specs share one
	/// AnimationCurve and editing one curve changes the other.
	/// </summary>
	public void Clone(VehicleLevelSpec _defaultSpec)
    {
        motorCurve = _defaultSpec.motorCurve;
		maxSpeed = _defaultSpec.maxSpeed;
		extremumVal = _defaultSpec.extremumVal;
		extremumDamp = _defaultSpec.extremumDamp;
		driftPoint = _defaultSpec.driftPoint;
		driftLimit = _defaultSpec.driftLimit;
        timerMultiplier = _defaultSpec.timerMultiplier;
        speedMultiplier = _defaultSpec.speedMultiplier;
    }
}

[Serializable]
public class VehicleSettings
{
    public Vehicle vehicle;
    public MeshRenderer vehicleMesh;
}

[Serializable]
public class VehicleSpec
{
    public VehicleLevelSpec technicSpec;
    public int price;
    public PriceType priceType;
    /// <summary>
    /// Garage values are kept as strings, each defaulting to "0".
    /// </summary>
    public string garageEngine = "0";
    public string garageTorque = "0";
    public string garageTire = "0";
    public string garageChasis = "0";

	/// <summary>
	/// Requires technicSpec on both instances to be non-null, because the nested Clone is called on
	/// this instance's technicSpec with the other's technicSpec as the source.
	/// </summary>
	public void Clone(VehicleSpec _defaultSpec)
	{
		technicSpec.Clone(_defaultSpec.technicSpec);
        price = _defaultSpec.price;
        priceType = _defaultSpec.priceType;
        garageEngine = _defaultSpec.garageEngine;
        garageTorque = _defaultSpec.garageTorque;
        garageTire = _defaultSpec.garageTire;
        garageChasis = _defaultSpec.garageChasis;
	}
}

[Serializable]
public class VehicleStyle
{
    public string id;
    public Material mat;
    public Material lowMat;
    public UIAtlas btnAtlas;
    public string btnSprite;
    public int price;
    public PriceType priceType;

	public Color buttonColor = new Color(0f, 0f, 0f, 1f);

	public Rect lastRect;
}
