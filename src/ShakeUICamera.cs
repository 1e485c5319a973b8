/*
 * Offsets the attached camera each frame from the player car's pitch and driver pivot. When the
 * level enters BeforeRace, it finds the tagged player and its DriverFrontPos bone, and LateUpdate
 * does nothing until both are found. The world position is then set to x equal to minus the
 * smoothed pitch and y equal to 0.19 times the pivot's forward y.
 */
using UnityEngine;
public class ShakeUICamera : MonoBehaviour
{
	[SerializeField] private Transform driverPivot;
	[SerializeField] private Transform playerTransform;
	private VehicleController vehicleController;
	private const string driverFrontPos = "DriverFrontPos";
	private Transform m_transform;
	private bool init;

	void Awake()
	{
		m_transform = transform;
	}

	void OnEnable()
	{
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}

	void OnDisable()
	{
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.BeforeRace)
		{
			GameObject playerObj = GameObject.FindGameObjectWithTag(Tags.player);
			if (playerObj)
			{
				playerTransform = playerObj.transform;
				driverPivot = Custom.SearchHierarchyForBone(playerTransform, driverFrontPos, false);
				if (driverPivot != null)
				{
					init = true;
				}
			}
		}
	}

   private float smoothedPitch;
	void LateUpdate()
	{
		if (!init)
		{
			return;
		}
        Vector3 pivotForward = driverPivot.rotation * Vector3.forward;
        pivotForward.z = 0;
        
        Vector3 playerForward = playerTransform.rotation * Vector3.forward;
		float playerPitch = playerForward.y;
        float pivotOffset = pivotForward.y * 0.19f;

        // The player's forward y is clamped to plus or minus 0.03 and eased in at rate 10 per
        // second; for example, at 60 fps each frame closes about a sixth of the remaining gap.
        float targetPitch = Mathf.Clamp(playerPitch, -0.03f, 0.03f);

        smoothedPitch = Mathf.Lerp(smoothedPitch, targetPitch, Time.deltaTime * 10);
        
		 var camPos = new Vector3(-smoothedPitch, pivotOffset,0);
		 
		m_transform.position = camPos;

	}
}
