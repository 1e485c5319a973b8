/*
 * Watches a race car while the level is in the Started state and teleports it back onto the
 * track's waypoints when something goes wrong. A refresh fires when the car has had fewer than two
 * grounded wheels for longer than refreshTimeLimit seconds, or, for an AI car that allows it, when
 * it has stayed slower than refreshSpeedLimit for that long. The level state arrives through
 * Delegates.OnLevelStateChanged, which OnEnable subscribes to. The two timers, lastOkTime and
 * lastMovingTime, are pushed to the current time whenever the car is fine or not racing, so a
 * refresh needs one unbroken bad period. AI cars return to the waypoint at currentWaypointInd and
 * reset their WaypointProgressTracker. The player returns to latestWaypointInd, gets a temporary
 * collision layer for 5 s, and its tracking is flagged for 1.5 s.
 */
using UnityEngine;

public class RefreshCar : MonoBehaviour
{
    /// <summary>
    /// Copied from TrackingCarInfo in Start and again on every Update, so a change of the player
    /// flag is picked up on the next frame.
    /// </summary>
    bool isPlayer = false;
    /// <summary>
    /// Holds the value from the latest OnLevelStateChanged event; until one arrives it keeps the
    /// enum's default.
    /// </summary>
    LevelState state;
    [SerializeField]
    private bool isBoxCollider = true;
    private VehicleAIControl aiController;
    [SerializeField]
    private float refreshTimeLimit = 3.0f,refreshSpeedLimit = 1.5f;
    /// <summary>
    /// Last time the car had at least two grounded wheels or was not racing; the airborne check
    /// measures from here.
    /// </summary>
    private float lastOkTime;
    private Rigidbody m_Rigidbody;
    private GameObject myCollider;
    private Transform myTransform;
    private WaypointProgressTracker waypointProgress;
    private TrackingCarInfo trackingCarInfo;
    private VehicleController vehicleController;
    private Vector3 lastPosition;
    private Quaternion lastRotation;

    /// <summary>
    /// Last time the AI car was fast enough or unable to refresh; the slow check measures from
    /// here.
    /// </summary>
    private float lastMovingTime;
    
	
    private void Start()
    {
        myTransform = transform;
        m_Rigidbody = GetComponent<Rigidbody>();
        trackingCarInfo = GetComponent<TrackingCarInfo>();
        isPlayer = trackingCarInfo.isPlayer;
        if(!isPlayer)
        {
            // Only AI cars fetch the tracker, and AIRefresh calls it, so an AI car needs this
            // component.
            waypointProgress = GetComponent<WaypointProgressTracker>();
        }
        vehicleController = GetComponent<VehicleController>();
        aiController = GetComponent<VehicleAIControl>();
        Collider col = null;
        if (isBoxCollider)
        {
            col = GetComponentInChildren<BoxCollider>();
        }
        else
        {
            col = GetComponentInChildren<MeshCollider>();
        }
        // If no collider of the chosen type is found, an error is logged and myCollider stays
        // null, and the refresh methods later set its layer.
        if(col == null)
        {
            Debug.LogError(gameObject.name + " arabada collider yok");
        }
        else
        {
            myCollider = col.gameObject;
        }
    }

    private void OnEnable()
    {
        Delegates.OnLevelStateChanged += OnLevelStateChanged;
        // Restarts the airborne timer so that re-enabling the component cannot fire a refresh on
        // the first frame.
        lastOkTime = Time.time;
    }

    private void OnDisable()
    {
        Delegates.OnLevelStateChanged -= OnLevelStateChanged;
    }

    private void OnLevelStateChanged(LevelState _state)
    {
        state = _state;
    }
	
	private void Update()
    {
        if(!enabled)
        {
            return;
        }
        if(LevelManager.Instance == null)
        {
            return;
        }
        isPlayer = trackingCarInfo.isPlayer;
        // Both timers are held at the current time before the race starts, so the time spent on
        // the grid never counts.
        if (state.Equals(LevelState.Initialize) || state.Equals(LevelState.Ready))
        {
            lastOkTime = Time.time;
            lastMovingTime = Time.time;
            return;
        }
        if(isPlayer)
        {
            if(state.Equals(LevelState.Timeout) || state.Equals(LevelState.GameOver))
            {
                lastOkTime = Time.time;
                return;
            }
        }
        // Any state other than Started only holds lastOkTime; lastMovingTime is reset only in the
        // Initialize and Ready branch.
        if (state != LevelState.Started)
        {
            lastOkTime = Time.time;
            return;
        }

        if(vehicleController.groundedWheelCount < 2)
        {
            // Example: with a limit of 3 and lastOkTime at 10, a car still on one wheel at 13.01
            // is refreshed.
            if (Time.time > lastOkTime + refreshTimeLimit)
            {
                if (!isPlayer)
                {
                    AIRefresh();
                }
                else
                {
                    PlayerRefresh();
                }
            }
        }
        else
        {
            lastOkTime = Time.time;
            lastPosition = myTransform.localPosition;
            lastRotation = myTransform.localRotation;
        }

        if (!isPlayer)
        {
            // When the AI cannot refresh, lastMovingTime is kept current, so the slow check cannot
            // fire at once when canRefresh turns true.
            if (aiController != null && aiController.canRefresh)
            {
                if (vehicleController.cachedRigidbody.velocity.sqrMagnitude < refreshSpeedLimit * refreshSpeedLimit)
                {
                    // If the airborne check already refreshed this frame, AIRefresh has reset both
                    // timers, so this condition fails and no second refresh follows.
                    if (Time.time > lastMovingTime + refreshTimeLimit)
                    {
                        AIRefresh();
                    }
                }
                else
                {
                    lastMovingTime = Time.time;
                }
            }
            else
            {
                lastMovingTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Lifts the car one unit and rebuilds its rotation from its forward vector with world up,
    /// which drops any roll.
    /// </summary>
    private void RightCar()
    {
        myTransform.position += Vector3.up;
        myTransform.rotation = Quaternion.LookRotation(myTransform.forward);
    }

    /// <summary>
    /// Clears angular velocity but leaves linear velocity; Refreshed zeroes the tracker's progress
    /// distance and reloads its last position.
    /// </summary>
    private void AIRefresh()
    {
        lastOkTime = Time.time;
        lastMovingTime = Time.time;
        myCollider.layer = Layers.aiRefreshLayer;

        Transform lastPoint = CachedComponents.Instance.GetWaypoint(trackingCarInfo.currentWaypointInd);

        myTransform.position = lastPoint.position;
        myTransform.rotation = lastPoint.rotation;

        m_Rigidbody.angularVelocity = Vector3.zero;
        waypointProgress.Refreshed();
    }

    private void ResetAICollision()
    {
        myCollider.layer = Layers.aiLayer;
    }

    private void ResetPlayerCollision()
    {
        myCollider.layer = Layers.playerLayer;
    }

    public void PlayerRefresh()
    {
        // Cancelling the pending RefreshOk and ResetPlayerCollision before invoking them again
        // makes repeated refreshes extend both windows: refreshes at t=0 and t=1 restore the layer
        // at t=6 and clear the flag at t=2.5.
        CancelInvoke("RefreshOk");
        CachedComponents.Instance.playerTrackingInfo.PlayerWillRefresh(true);
        LevelUIs.Instance.WrongWay(false);
        if (Delegates.OnCarRefresh != null)
            Delegates.OnCarRefresh();
        CancelInvoke("ResetPlayerCollision");
        myCollider.layer = Layers.playerRefreshLayer;
        // Invoke finds the method by its string name, so renaming ResetPlayerCollision or
        // RefreshOk silently stops these calls.
        Invoke("ResetPlayerCollision", 5.0f);
        m_Rigidbody.angularVelocity = Vector3.zero;
        m_Rigidbody.velocity = Vector3.zero;
        Transform lastPointer = CachedComponents.Instance.GetWaypoint(trackingCarInfo.latestWaypointInd);
        myTransform.position = lastPointer.position;
        myTransform.eulerAngles = lastPointer.eulerAngles;

        if(vehicleController.currentVelocityMagnitude < 0)
        {
            vehicleController.cachedRigidbody.velocity = Vector3.zero;
        }
        lastOkTime = Time.time;
        lastMovingTime = Time.time;
        Invoke("RefreshOk", 1.5f);
    }

    private void RefreshOk()
    {
        CachedComponents.Instance.playerTrackingInfo.PlayerWillRefresh(false);
    }

    private void UnlockInputs()
    {
        CachedComponents.Instance.vehicleController.LockInputs(false);
    }

    /// <summary>
    /// Public entry point that picks the refresh path from the cached isPlayer flag.
    /// </summary>
    public void RefreshVehicle()
    {
        if(isPlayer)
        {
            PlayerRefresh();
        }
        else
        {
            AIRefresh();
        }
    }
}
