using UnityEngine;

/// <summary>
/// Feeds steering, pedals and handbrake to VehicleController each physics step, aiming at Target
/// with a wander or avoidance offset. Also notices when the player overtakes this car and then
/// hands it back to AIManager.
/// </summary>
public class VehicleAIControl : MonoBehaviour
{
    // Drives the bot car towards a transform called target

    [SerializeField]
    LayerMask detectCollision;

    public enum BrakeCondition
    {
        NeverBrake,                 // the car simply accelerates at full throttle all the time.
        TargetDirectionDifference,  // the car will brake according to the upcoming change in direction of the target. Useful for route-based AI, slowing for corners.
        TargetDistance,             // the car will brake as it approaches its target, regardless of the target's direction. Useful if you want the car to
                                    // head for a stationary target and come to rest when it arrives there.
    }

    // This script provides input to the car controller in the same way that the user control script does.
    // As such, it is really 'driving' the car, with no special physics or animation tricks to make the car behave properly.

    // "wandering" is used to give the cars a more human, less robotic feel. They can waver slightly
    // in speed and direction while driving towards their target.
    public bool debug;

    [SerializeField]
    // how wide the car will wander (in meters) from the center of its path.
    private float m_LateralWanderDistance = 3.0f;
    [SerializeField]
    // how fast the car will wander (in meters per second).
    private float m_LateralWanderSpeed = 0.1f;
    [SerializeField]
    [Range(0,1)]
    // how much the speed will vary
    private float m_AccelWanderAmount = 0.1f;
    [SerializeField]
    // how fast the speed will vary
    private float m_AccelWanderSpeed = 0.1f;
    

	/// <summary>
	/// 
	/// This Section used for Avoiding each other
	/// And Used for overtaking
	/// 
	/// </summary>

	float m_AvoidOtherCarTime;               // time until which to avoid another car (used when about to hit another car)
	float m_AvoidOtherCarSlowdown;           // how much to slow down due to colliding with another car (whilst avoiding)
	float m_AvoidPathOffset;                 // direction (-1 or 1) in which to offset path to avoid other car, whilst avoiding
	
	float avoidOtherCarTime;               // time until which to avoid another car (used when about to hit another car)
	float avoidOtherCarSlowdown;           // how much to slow down due to colliding with another car (whilst avoiding)
	float avoidPathOffset;                 // direction (-1 or 1) in which to offset path to avoid other car, whilst avoiding

	public bool m_Driving;

	[SerializeField]
	[Range(0, 1)]
	// share of the top speed kept when the AI is at its most cautious
	private float m_CautiousSpeedFactor = 0.05f;
	[SerializeField]
	[Range(0, 180)]
	// the steepness of the corner where the car will start to break.
	private float m_CautiousMaxAngle = 50f;
	[SerializeField]
	// the minimum distance to the target where the car will start to slow
	private float m_CautiousMaxDistance = 100f;
	[SerializeField]
	// the higher the sensitivity factor, the more steeply it will start breaking under the same angular velocity
	private float m_CautiousAngularVelocityFactor = 30f;
	[SerializeField]
	// how sensitively the ai uses the steering wheel
	private float m_SteerSensitivity = 0.05f;
	[SerializeField]
	// how sensitively the AI uses the accelerator when accelerating
	private float m_AccelSensitivity = 0.04f;
	[SerializeField]
	// sensitivity of the AI's braking
	private float m_BrakeSensitivity = 1f;
	[SerializeField]
	// nature of braking condition
	private BrakeCondition m_BrakeCondition = BrakeCondition.TargetDistance;
	
	/// <summary>
	/// Reset to m_SteerSensitivity every step; set to 1 only in sharp turns at speed.
	/// </summary>
	private float steeringSens;
	private float handbrake;
	private bool slowDown;


    // This section is used for hiding not required bot car
    // If bot car is not on screen and player is faster
    // Bot car will be hide

    public bool isVisible;
    /// <summary>
    /// Must be set before overtaked can be set; a player going the wrong way clears it.
    /// </summary>
    public bool playerOnRadar;

    private float m_ReachTargetThreshold = 2f;            // proximity to target to consider we 'reached' it, and stop driving.
    private float slowDownFactor = 1f;

    /// <summary>
    /// Within this class it is cleared only in OnEnable and OnDisable.
    /// </summary>
    public bool overtaked;

    private GameObject radarObj;

    private Rigidbody m_Rigidbody;
    private Transform myTransform;
    private WaypointProgressTracker waypointProgressTracker;
    private TrackingCarInfo trackingInfo;
    private VehicleController vehicleController;
    [HideInInspector]
    public VehicleAI aiInfo;

    private GameObject shadow;

    private const string targetStr = "Target";

    public Transform m_Target;

    [HideInInspector]
    public bool activateShadow = true;

    private const string shadowStr = "Shadow";

	/// <summary>
	/// When none is assigned, it is looked up once by the name in targetStr and then cached.
	/// </summary>
	private Transform Target
	{
		get
		{
			if (m_Target == null)
			{
                m_Target = Custom.SearchHierarchyForBone(myTransform, targetStr, true);           
			}
			return m_Target;
		}
	}

    private float m_RandomPerlin;            // A random value for the car to base its wander on (so that AI cars don't all wander in the same pattern)

    private Transform m_PlayerTransform;
    private TrackingCarInfo m_PlayerTrackingInfo;

    /// <summary>
    /// Taken from CachedComponents on first use and cached; playerTrackingInfo works the same way.
    /// </summary>
    private Transform playerTransform
    {
        get {

            if (m_PlayerTransform == null)
                m_PlayerTransform = CachedComponents.Instance.playerTransform;
         
            return m_PlayerTransform;
        }
    }

    /// <summary>
    /// Measured on the ground plane, so height differences do not count.
    /// </summary>
    float sqrDistance
    {
        get
        {
            Vector3 botPos = new Vector3(myTransform.position.x, 0, myTransform.position.z);
            Vector3 playerPos = new Vector3(playerTransform.position.x, 0f, playerTransform.position.z);
            return (botPos - playerPos).sqrMagnitude;
        }
    }

    bool closeToPlayer
    {
        get { return sqrDistance < 35f * 35f;  }
    }

    /// <summary>
    /// Also stores the result in the public isVisible field.
    /// </summary>
    private bool isSeenByPlayer()
    {
        isVisible = Custom.isObjectOnScreen(Camera.main, myTransform);

        return isVisible;
    }

    public bool canRefresh
    {
        get { return m_Driving && !slowDown; }
    }

    void ActivateShadow(bool activate)
    {
        if (shadow != null)
            shadow.SetActive(activate);
	}

    private TrackingCarInfo playerTrackingInfo
    {
        get
        {
            if (m_PlayerTrackingInfo == null)
                m_PlayerTrackingInfo = CachedComponents.Instance.playerTrackingInfo;

            return m_PlayerTrackingInfo;
        }
    }

    private void Awake()
    {
        myTransform = transform;
        vehicleController = GetComponent<VehicleController>();
        trackingInfo = GetComponent<TrackingCarInfo>();
        waypointProgressTracker = GetComponent<WaypointProgressTracker>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_RandomPerlin = Random.value*100;
                        
        Transform shadowBone = Custom.SearchHierarchyForBone(myTransform, shadowStr, false);

        if (shadowBone != null)
        {
            shadow = shadowBone.gameObject; 
        }            
    }

    BoxCollider m_Collider;

    /// <summary>
    /// First BoxCollider among the children; its layer moves between the refresh layer and the AI
    /// layer.
    /// </summary>
    private BoxCollider myCollider
    {
        get
        {
            if (m_Collider == null)
                m_Collider = GetComponentInChildren<BoxCollider>();

            return m_Collider;
        }
    }

    /// <summary>
    /// Clears every overtaking flag. The collider starts on the refresh layer, and the 1 s timer
    /// for leaving it starts now.
    /// </summary>
    void OnEnable()
    {
        ActivateShadow(false);
        myCollider.gameObject.layer = Layers.aiRefreshLayer;
        steeringSens = m_SteerSensitivity;
        overtaked = false;
        playerOnRadar = false;
        collisionExists = true;
        slowDown = false;
        collisionTime = Time.time;
    }

    /// <summary>
    /// Resets the same state as OnEnable, so a car coming back from the pool starts fresh.
    /// </summary>
    void OnDisable()
    {
        myCollider.gameObject.layer = Layers.aiRefreshLayer;
        collisionExists = true;
        overtaked = false;
        playerOnRadar = false;
        slowDown = false;
    }

    float playerPosition { get { return playerTrackingInfo.GetPosScore(); } }

    /// <summary>
    /// The player counts as ahead with more laps, or on the same lap at a later waypoint and more
    /// than 10 m away (100 squared).
    /// </summary>
    bool isPlayerInFront
    {
        get
        {
            if (playerTrackingInfo.laps > trackingInfo.laps)
                return true;

            if (playerTrackingInfo.laps == trackingInfo.laps)
            {
                if (playerTrackingInfo.currentWaypointInd > trackingInfo.currentWaypointInd && sqrDistance > 100f)
                    return true;
            }
            return false;
        }
    }

    bool playerWrongWay { get { return playerTrackingInfo.goingToWrongWay; } }

    /// <summary>
    /// Slows down first, then marks the car overtaken so FixedUpdate starts checking whether to
    /// hide it.
    /// </summary>
    void Overtaked()
    {
        SlowDown(true);
        overtaked = true;
        playerOnRadar = false;
        playerTrackingInfo.Overtaked();
    }

    private void FixedUpdate()
    {
        if (!enabled)
        {
            return;
        }

        // The shadow shows only within 25 m of the player.
        if (activateShadow)
        {
            ActivateShadow(sqrDistance < 25f * 25f);
        }
        
        CollisionDetection();
      
        // The collider joins the AI layer only after a full second with no car within 5 m.
        if(!collisionExists && collisionTime + 1f < Time.time)
        {
            myCollider.gameObject.layer = Layers.aiLayer;
        }

        if (LevelManager.Instance == null)
        {
            return;
        }
        // False when the round is Started, Timeout or RoundFinished; the overtaking checks run
        // only then.
        bool countAI = LevelManager.Instance.levelState != LevelState.Started && 
            LevelManager.Instance.levelState != LevelState.Timeout && 
            LevelManager.Instance.levelState != LevelState.RoundFinished;

        if (!countAI)
        {
            if (!overtaked && !playerOnRadar)
            {
                // A bot one or two waypoints ahead of the player puts the player on radar.
                int posDiff = trackingInfo.currentWaypointInd - playerTrackingInfo.currentWaypointInd;
                if (posDiff > 0 && posDiff < 3)
                {
                    playerOnRadar = true;
                }
            }
            // This frame's overtake check fails while the player goes the wrong way.
            if (playerWrongWay)
                playerOnRadar = false;

            if (!overtaked &&playerOnRadar && isPlayerInFront)
            {
                Overtaked();
            }            
            
            if (overtaked)
            {
                // An overtaken car is handed back when off screen or more than 25 m from the
                // player.
                if (!isSeenByPlayer() || sqrDistance > 25f * 25f)
                {
                    HideAI();
                }
            }
        }

        // This code only ever sets slowDown here, never clears it.
        if (LevelManager.Instance != null && !slowDown)
        {
            if (LevelManager.Instance.levelState == LevelState.Timeout ||
                LevelManager.Instance.levelState == LevelState.RoundFinished ||
                LevelManager.Instance.levelState == LevelState.GameOver)
            {
                SlowDown(true);
            }
        }

		// Clears horizontal motion and spin but keeps vertical velocity, so gravity still applies.
		if (!Target || !m_Driving) 
		{
			// stop the car
			m_Rigidbody.velocity = new Vector3(0,m_Rigidbody.velocity.y,0);
			m_Rigidbody.angularVelocity = Vector3.zero;
			vehicleController.Move(0, 0, 0, 0);
			return;
		}
		
		if (slowDown)
		{
			vehicleController.SlowDownCar (true, true, 35f);
		} 
		else
		{
			vehicleController.SlowDownCar (false, false, 45f);
		}

		// direction the car is really heading in, once it moves fast enough
		Vector3 heading = myTransform.forward;
		// Below 10% of top speed the car's forward is used instead of its velocity direction.
		if (m_Rigidbody.velocity.magnitude > vehicleController.maxSpeed * .1f)
		{
			heading = m_Rigidbody.velocity;
		}

		float wantedSpeed = vehicleController.maxSpeed;

		switch (m_BrakeCondition)
		{
			// Caution 0..1 comes from the larger of corner angle and scaled spin, over
			// m_CautiousMaxAngle. E.g. 25° against 50 gives 0.5, so the speed is midway between
			// max and 5% of max.
			case BrakeCondition.TargetDirectionDifference:
			{
				float cornerAngle = Vector3.Angle(Target.forward, heading);
				float spinAngle = m_Rigidbody.angularVelocity.magnitude * m_CautiousAngularVelocityFactor;
				float caution = Mathf.InverseLerp(0, m_CautiousMaxAngle, Mathf.Max(spinAngle, cornerAngle));
				wantedSpeed = Mathf.Lerp(vehicleController.maxSpeed, vehicleController.maxSpeed * m_CautiousSpeedFactor, caution);
				break;
			}
			case BrakeCondition.TargetDistance:
			{
				Vector3 toTarget = Target.position - myTransform.position;
				// Distance caution rises from 0 at m_CautiousMaxDistance to 1 at the target.
				float distanceCaution = Mathf.InverseLerp(m_CautiousMaxDistance, 0, toTarget.magnitude);
				float spinAngle = m_Rigidbody.angularVelocity.magnitude * m_CautiousAngularVelocityFactor;
				float caution = Mathf.Max(Mathf.InverseLerp(0, m_CautiousMaxAngle, spinAngle), distanceCaution);
				wantedSpeed = Mathf.Lerp(vehicleController.maxSpeed, vehicleController.maxSpeed * m_CautiousSpeedFactor, caution);
				break;
			}
			case BrakeCondition.NeverBrake:
				break;
		}

		Vector3 steerPoint = Target.position;

		// Used when bot avoided another car
		if (Time.time < m_AvoidOtherCarTime)
		{
			// While avoiding, speed is scaled by 0.8 or 1 and the steer point shifts sideways
			// instead of wandering.
			wantedSpeed *= m_AvoidOtherCarSlowdown;
			steerPoint += Target.right * m_AvoidPathOffset;
		}
		else
		{
			// Perlin noise mapped to -1..1 moves the steer point up to m_LateralWanderDistance
			// metres sideways.
			steerPoint += Target.right * (Mathf.PerlinNoise(Time.time * m_LateralWanderSpeed, m_RandomPerlin) * 2 - 1) * m_LateralWanderDistance;
		}

		// Uses brake sensitivity when too fast and accel sensitivity otherwise. E.g. wanted 80,
		// current 60, sensitivity 0.04 gives 0.8; the clamp keeps the result in -1..1.
		float pedalSens = wantedSpeed < vehicleController.currentSpeedKMH ? m_BrakeSensitivity : m_AccelSensitivity;
		float accelFactor = Mathf.Clamp((wantedSpeed - vehicleController.currentSpeedKMH) * pedalSens, -1, 1);
		// With the default wander amount of 0.1, the pedal is scaled between 0.9 and 1.0.
		accelFactor *= (1 - m_AccelWanderAmount) + Mathf.PerlinNoise(Time.time * m_AccelWanderSpeed, m_RandomPerlin) * m_AccelWanderAmount;
     
		// used in path-based driving
		var localTarget = myTransform.InverseTransformPoint (steerPoint);

		// Degrees to the steer point: 0 straight ahead, positive to the right, ±180 behind.
		float targetAngle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		// Used for steering
		handbrake = 0;
        steeringSens = m_SteerSensitivity;

        if (m_Rigidbody.velocity.sqrMagnitude >= vehicleController.maxSpeed * .85f)
        {
            // A turn of 20° or more at speed pulls the handbrake to 0.7 and steers at full lock;
            // faster still, the pedal goes to full brake.
            if (Mathf.Abs (targetAngle) >= 20f) {
				handbrake = 0.7f;
                steeringSens = 1f;
                if (m_Rigidbody.velocity.sqrMagnitude >= 300f)
                {
                    accelFactor = -1f;
                }
            }
		}

		
		// Only the sign of the angle is used, so the steering input has the same size for small
		// and large angles.
		float steer = Mathf.Sign(targetAngle) * steeringSens;

		if (debug)
			Debug.Log(name + " target angle  : " + targetAngle + " steer: " + steer + " accel: " + accelFactor);

		vehicleController.Move(steer, accelFactor, accelFactor, handbrake);
    }

    void HideAI()
    {
        // Removed visiable ai to pool and deactive
        AIManager.Instance.RemoveAI(this);
        return;
    }

    // Public Methods

    public void SetTarget(Transform target)
    {
        m_Target = target;
    }

    /// <summary>
    /// Starting is refused outside Ready, Started and Timeout; stopping always applies.
    /// </summary>
    public void SetDriving(bool driving)
    {
        if(driving)
        {
            if (LevelManager.Instance.levelState == LevelState.Ready || LevelManager.Instance.levelState == LevelState.Started || LevelManager.Instance.levelState == LevelState.Timeout)
            {
                m_Driving = driving;
            }
        }
        else
        {
            m_Driving = driving;
        }
    }

    public void SlowDown(bool _slowDown)
    {
        slowDown = _slowDown;
    }

    [SerializeField]
    bool collisionExists = true;
    public Collider[] collideAIs = new Collider[5];
    float collisionTime;
	
    // Bot AI avoid each other collider
    private void CollisionDetection()
    {
        // Finds at most 5 colliders on the detectCollision layers within 8 m, triggers included;
        // further hits are dropped.
        collideAIs = new Collider[5];
        collisionExists = false;
        int count = Physics.OverlapSphereNonAlloc(myTransform.position, 8f, collideAIs, detectCollision, QueryTriggerInteraction.Collide);

        for (int i = 0; i < count; i++)
        {
            var collideAI = collideAIs[i];
            GameObject go = collideAI.gameObject;
            Transform tr = go.transform;

            // Skips colliders whose direct parent is this car.
            if (tr.parent != null && tr.parent.gameObject == this.gameObject)
                continue;

            int goLayer = go.layer;

            // Any player collider within 8 m puts the player on radar, unless the car is already
            // overtaken.
            if (Layers.isPlayerLayer(goLayer) && !overtaked)
            {
                playerOnRadar = true;
            }

            float sqrDist = (myTransform.position - tr.position).sqrMagnitude;

            collisionExists = sqrDist < 5f * 5f;

            // A car within 5 m restarts the 1 s wait before the collider joins the AI layer.
            if (collisionExists)
                collisionTime = Time.time;

            // Avoidance lasts one second past the last detection.
            m_AvoidOtherCarTime = Time.time + 1;                     // set the time to stop avoiding in the future
            // should the car brake or carry on?
            if (Vector3.Angle(myTransform.forward, tr.position - myTransform.position) < 90)
            {
                // the car is pointing towards the other car, so slow down
                m_AvoidOtherCarSlowdown = 0.8f;
            }
            else
            {
                // the car is pointing away from the other car, so go at full speed
                m_AvoidOtherCarSlowdown = 1;
            }

            // find the direction it should move 90 degrees to the left
            var localTarget = myTransform.InverseTransformPoint(go.transform.position);
            var targetAngle = Mathf.Atan2(localTarget.x, localTarget.z)*Mathf.Rad2Deg;
            // The offset points away from the other car: one on the right gives
            // -m_LateralWanderDistance, i.e. 3 m to the left by default.
            m_AvoidPathOffset = m_LateralWanderDistance*-Mathf.Sign(targetAngle);
        }
    }

}
