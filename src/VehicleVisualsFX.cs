using UnityEngine;

/// <summary>
/// Visual effects of a car: the showcase effect (on in the garage and after a finish, off while
/// racing), the effect of an upgrade in the garage, the brake lights, and sparks or splinters from
/// LevelFX while the car rubs along something at speed.
/// </summary>
public class VehicleVisualsFX : MonoBehaviour
{
	[SerializeField]
	private GameObject showcaseFx;
	[SerializeField]
	private GameObject upgradeFx;
	[SerializeField]
	private GameObject[] brakeLights = new GameObject[0];

	/// <summary>
	/// Least impact speed (m/s) that throws a crash effect, and the seconds between two effects.
	/// </summary>
	[SerializeField]
	private float crashFxSpeed = 3f;
	[SerializeField]
	private float crashFxInterval = 0.5f;

	private VehicleController controller;
	private bool brakeLightsOn = true;
	private float nextCrashFxTime;

	void Awake()
	{
		controller = GetComponent<VehicleController>();
	}

	void OnEnable()
	{
		SetBrakeLights(false);
	}

	void Update()
	{
		if (controller != null)
			SetBrakeLights(controller.turnOnStopLight);
	}

	public void ShowFX(bool show)
	{
		if (showcaseFx != null)
			showcaseFx.SetActive(show);
	}

	/// <summary>
	/// Showing it again restarts the effect.
	/// </summary>
	public void ShowUpgradeFX(bool show)
	{
		if (upgradeFx == null)
			return;
		upgradeFx.SetActive(false);
		if (show)
			upgradeFx.SetActive(true);
	}

	/// <summary>
	/// The effect matches the tag of what the car touches (Metal, Wood, Snow, or another car's
	/// "AI"); LevelFX has one of each, moved to the car and played again.
	/// </summary>
	public void CollisionStay(Collision col)
	{
		if (LevelFX.Instance == null || Time.time < nextCrashFxTime)
			return;
		if (col.relativeVelocity.magnitude < crashFxSpeed)
			return;

		GameObject fx = LevelFX.Instance.GetPooledParticle(col.gameObject.tag);
		if (fx == null)
			return;

		nextCrashFxTime = Time.time + crashFxInterval;
		fx.transform.position = transform.position;
		fx.SetActive(false);
		fx.SetActive(true);
	}

	void SetBrakeLights(bool on)
	{
		if (brakeLightsOn == on)
			return;
		brakeLightsOn = on;
		foreach (GameObject brakeLight in brakeLights)
		{
			if (brakeLight != null)
				brakeLight.SetActive(on);
		}
	}
}
