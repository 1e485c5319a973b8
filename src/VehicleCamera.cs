/*
 * Follows a target transform with a chase camera and rolls a child pivot for tilt. Each Update
 * tilts the pivot first, then places the rig for the current mode: a fixed front anchor, a smooth
 * follow, or a back view that overrides both while held. Anchor transforms come from
 * CameraSettings or, when missing, are found by name in the target's hierarchy. A round runs
 * RoundInit (an intro shot from ahead), then RoundReady, then RoundFinished (an orbit beside the
 * car). All three work through flags that DoSmoothFollow reads every frame.
 */
using UnityEngine;

public class VehicleCamera : MonoBehaviour {

	[SerializeField]
	private IntroSide introSide;
	[SerializeField]
	private float fwdDistance = 15;
	[SerializeField]
	private float introDistance = 10;
	[SerializeField]
	private float movementSpeed = 1.0f;
	[SerializeField]
	private float zoomSpeed = 90f;
	[SerializeField]
	private float maxFOV = 95f;

	[SerializeField]
	private float distance = 4.0f;
	[SerializeField]
	private float height = 1.3f;
	[SerializeField]
	private float viewHeightRatio = 0.5f;

	[Space(5)]
	[SerializeField]
	private float heightDamping = 10.0f;
	[SerializeField]
	private float rotationDamping = 4.0f;
	[SerializeField]
	private float velocityDamping = 5.0f;
	[Space(5)]
	[SerializeField]
	private bool followVelocity;

	public Transform target;

	[Space(5)]
	[SerializeField]
	private float lookAtFwdSpeed = 3;
	[SerializeField]
	private float gameOverSpeed = 3;

	[Space(5)]
	[SerializeField]
	private CameraSettings settings;
	[SerializeField]
	private bool lookAtFwd;
	[SerializeField]
	private bool gameOver;
	[HideInInspector]
	public bool isBackCameraActive;
	/// <summary>
	/// Smoothing state seeded by ResetCamera: the target's last position, its smoothed ground
	/// velocity and the yaw the camera eases toward.
	/// </summary>
	private Vector3 m_smoothLastPos = Vector3.zero;
	private Vector3 m_smoothVelocity = Vector3.zero;
	private float m_smoothTargetAngle = 0f;
	private Vector3 targetOffset;
	private Vector3 m_localTargetOffset;
	private Transform self;
	private float orgDistance;
	/// <summary>
	/// First child of the rig. Only this pivot is rolled, so tilt never disturbs the position and
	/// yaw set on the root.
	/// </summary>
	private Transform pivot;
	private float orgFOV;
	private Camera cam;
	private CamMode mode;
	private CamMode m_prevMode;
	private Transform finishPos;
	private Vector3 camPosTemp;
	private Quaternion camRotTemp;
	private float orgRotationDamp;
	private Vector3 lookForwardSide;
	/// <summary>
	/// Bone names searched under the target when settings give no anchors.
	/// </summary>
	private const string driverFrontPos = "DriverFrontPos";
	private const string frontViewPos = "FrontViewPos";
	private const string backViewPos = "BackViewPos";

	enum IntroSide
	{
		Random,
		Right,
		Left
	}

	/// <summary>
	/// Follow-distance and zoom state carried between frames; sVel and fVel are the running
	/// velocities that Mathf.SmoothDamp needs kept.
	/// </summary>
	private float relativeDistance;
	private float dist;
	private float distFactor;
	private float sVel;
	private float lastVel;
	private float fVel;
	private Vector3 newPos;
	private float currentHeight;
	private float lookFwdDistance;

	/// <summary>
	/// Tilts only in SmoothFollow during a started level. Otherwise the pivot eases back toward no
	/// roll.
	/// </summary>
	private void TiltCamera(){
		if(mode != CamMode.SmoothFollow){
			ResetTiltRotation();
			return;
		}
		if(CachedComponents.Instance == null || LevelManager.Instance == null){
			// Returns without easing back, so the pivot keeps its current roll while these
			// singletons are absent.
			return;
		}
		if(LevelManager.Instance.levelState != LevelState.Started){
			ResetTiltRotation();	
			return;	
		}
		VehicleController controller = CachedComponents.Instance.vehicleController;
		if(GameManager.Instance.options.TiltActive()){
			Vector3 lowPass = controller.lowPassValue;
			// Roll follows the filtered tilt input: lowPass.x of 0.5 gives -22.5 degrees.
			Quaternion nRotation = Quaternion.Euler(0, 0, -lowPass.x * 45f);
			pivot.localRotation = Quaternion.Lerp(pivot.localRotation, nRotation, Time.deltaTime * 2f); 
		}else if(controller.currentSpeedKMH >20f){
			float maxSwerve = 6.5f;
			// Above 20 km/h, roll follows steering: a steer angle of 40 gives 8.8, clamped to 6.5
			// degrees.
			float supposedAngle = controller.steerAngle * 0.22f;
			supposedAngle = Mathf.Clamp(supposedAngle, -maxSwerve, maxSwerve);
			Quaternion nRotation = Quaternion.Euler(0, 0, supposedAngle);
			pivot.localRotation = Quaternion.Lerp(pivot.localRotation, nRotation, Time.deltaTime * 1.6f); 
		}else{
			ResetTiltRotation();
		}

	}
	private void ResetTiltRotation(){
		pivot.localRotation = Quaternion.Lerp(pivot.localRotation, Quaternion.identity, Time.deltaTime * 1.6f); 
	}
	private void Awake(){
		self = transform;
		cam = GetComponentInChildren<Camera>();
		// The starting FOV and rotation damping are stored so zoom and damping can ease back to
		// them later.
		orgFOV = cam.fieldOfView;
		orgRotationDamp = rotationDamping;
		pivot = self.GetChild(0);

		// Does nothing until a target is assigned.
		ResetCamera();
	}
	public void SetTarget(Transform _target){
		// Needs settings to be non-null; DoSmoothFollow picks up the new anchor on its next frame.
		settings.smoothFollowPos = _target;
	}

	private void SetAutoTarget(){
		if(target != null){
			Transform driverTrans = Custom.SearchHierarchyForBone(target, driverFrontPos);
			// Replaces the whole settings object, so front and back anchors are searched again
			// too.
			settings = new CameraSettings();
			settings.smoothFollowPos = driverTrans;
			settings.frontViewPos = Custom.SearchHierarchyForBone(target, frontViewPos);
			settings.backViewPos = Custom.SearchHierarchyForBone(target, backViewPos);
		}
	}
	public void BackCamera(bool isPressed){
		// Records the flag even before Awake. Pressing saves the current pose and releasing
		// restores it, so the follow view resumes where it left off.
		isBackCameraActive = isPressed;
		if(self == null){
			return;
		}
		if(!isPressed){
			self.position = camPosTemp;
			self.rotation = camRotTemp;
		}else{
			camPosTemp = self.position;
			camRotTemp = self.rotation;
		}
	}
	public void DoCameraSettings(CameraSettings _settings){
		settings = _settings;
		BackCamera(false);
		gameOver = false;

		if (GameManager.Instance != null) {
			// Applies the camera index saved in options, falling back to SmoothFollow when there
			// is no GameManager.
			SetCamMode ((CamMode)GameManager.Instance.options.currentCamInd);
		} else {
			SetCamMode (CamMode.SmoothFollow);
		}

		orgDistance = distance;
	}
	public void RoundInit(bool hasIntro = true){
		// settings.smoothFollowPos must be set here, because target is used directly below.
		target = settings.smoothFollowPos;
		SetCamMode (CamMode.SmoothFollow);
		DoMode ();
		if (introSide == IntroSide.Random) {
			// Range over ints excludes 10, so it yields 1 to 9, and the right side wins for 5 of
			// those 9 values.
			if(UnityEngine.Random.Range(1, 10) >= 5){
				lookForwardSide = target.right;
			} else {
				lookForwardSide = -target.right;
			}					
		} else if (introSide == IntroSide.Right) {
			lookForwardSide = target.right;
		} else {
			lookForwardSide = -target.right;			
		}
		// The intro starts fwdDistance ahead of the car, and its follow distance starts at
		// introDistance.
		self.position = target.position + target.forward * fwdDistance;
		lookFwdDistance = introDistance;
		lookAtFwd = hasIntro;
		gameOver = false;
	}

	public void RoundReady(){
		gameOver = false;
		lookAtFwd = false;
	}
	public void RoundFinished(){
		SetCamMode (CamMode.SmoothFollow);
		DoMode();
		lookAtFwd = false;
		gameOver = true;
	}
	private void ResetCamera(){
		if(target == null){
			return;
		}
		gameOver = false;
		lookAtFwd = false;
		m_smoothLastPos = target.position;
		// Seeding the velocity with magnitude 2 keeps it above the threshold of 1 used in
		// DoSmoothFollow, so the heading starts along the target's forward.
		m_smoothVelocity = target.forward * 2;
		m_smoothTargetAngle = target.eulerAngles.y;
		orgDistance = distance;
	}

	public void SetCamMode(CamMode _mode){
		mode = _mode;
		// Without a GameManager (DoCameraSettings' fallback) the mode is set but not stored.
		if (GameManager.Instance != null) {
			GameManager.Instance.options.currentCamInd = (int)mode;
		}
		if (Delegates.OnCameraChanged != null) {
			Delegates.OnCameraChanged(mode == CamMode.SmoothFollow);
		}
	}
	public CamMode ChangeCamera(bool save = false){
		// Outside the playing state, reports SmoothFollow and leaves the mode unchanged.
		if (LevelManager.Instance != null && !LevelManager.Instance.isPlayingState) {
			return CamMode.SmoothFollow;
		}
		// Steps to the next enum value and wraps from FronView back to SmoothFollow. With save
		// set, the index goes through SaveCamera instead of only into options.
		if (mode == CamMode.FronView) {
			mode = CamMode.SmoothFollow;
		} else {
			mode = mode + 1;
		}
		if (Delegates.OnCameraChanged != null) {
			Delegates.OnCameraChanged(mode == CamMode.SmoothFollow);
		}
		if (GameManager.Instance != null) {
			if (save) {
				GameManager.Instance.SaveCamera ((int)mode);
			}else{
				GameManager.Instance.options.currentCamInd = (int)mode;
			}
		}
		return mode;
	}
	private void DoMode(){
		if(!enabled){
			return;
		}
		if(isBackCameraActive){
			DoBackCam();
			return;
		}
		// A mode change reseeds the smoothing state once, then m_prevMode records the mode so it
		// isn't reseeded again.
		if(mode != m_prevMode){
			ResetCamera();
			m_prevMode = mode;
		}
		switch(mode){
		case CamMode.FronView:
			DoFixedCam(settings.frontViewPos);
			break;
		case CamMode.SmoothFollow:
			DoSmoothFollow();
			break;
		}
	}
	private void Update(){
		TiltCamera();
		DoMode();

	}
	private void DoFixedCam(Transform _fixedPos){
		// Falls back to the target itself when the anchor is missing.
		Transform camTrans = (_fixedPos != null) ? _fixedPos : target;
		if(camTrans == null){
			return;
		}
		self.position = camTrans.position;
		self.rotation = camTrans.rotation;
	}

	private void DoBackCam(){
		Transform camTrans = (settings.backViewPos != null) ? settings.backViewPos : target;
		if(camTrans == null){
			return;
		}
		self.position = camTrans.position;
		self.rotation = camTrans.rotation;
	}
	private void DoGameOverCam(){
		Vector3 destPos = target.position + target.forward * 4 + target.right * 2.5f + target.up * 1.2f;
		self.position = Vector3.Lerp (self.position, destPos, Time.deltaTime * gameOverSpeed);
		self.LookAt (target.position);
	}
	private void DoSmoothFollow(){
		if (settings.smoothFollowPos == null) {
			SetAutoTarget ();
		} else {
			target = settings.smoothFollowPos;
		}
		
		if(target == null){
			return;
		}
		if (lookAtFwd) {
			// These two branches only yield a yaw. With rotationDamping at zero, the yaw that
			// LookAt leaves is read back below and kept, and the final placement overrides this
			// position.
			rotationDamping = 0;
			newPos = target.position + target.forward * 5f - lookForwardSide * 0.2f;
			self.position = Vector3.Lerp (self.position, newPos, Time.deltaTime * lookAtFwdSpeed);
			Vector3 camPos = self.position;
			camPos.y = currentHeight;
			self.position = camPos;
			self.LookAt (target.position);
		} else if (gameOver) {
			rotationDamping = 0;
			newPos = target.position + target.forward * 4 + target.right * 2.5f + target.up * 1.2f;
			self.position = Vector3.Lerp (self.position, newPos, Time.deltaTime * gameOverSpeed);
			Vector3 camPos = self.position;
			camPos.y = currentHeight;
			self.position = camPos;
			self.LookAt (target.position);
		} else {
			// In normal follow, the damping eases back toward its Awake value.
			rotationDamping = Mathf.Lerp (rotationDamping, orgRotationDamp, Time.deltaTime * 0.5f);
		}
		
		// Ground velocity of the target per frame: moving 0.5 units in 0.02 s gives 25 units/s.
		Vector3 vel = (target.position + targetOffset - m_smoothLastPos) / Time.deltaTime;
		
		// Keep last position for further calculations
		m_smoothLastPos = target.position + targetOffset;
		
		// adjust velocity to have only x,z components - can use y for making camera go higher/lower
		vel.y = 0;
		
		// Below 1 unit/s the heading is left alone, so a stopped car keeps the camera's last yaw.
		if (vel.magnitude > 1) {
			m_smoothVelocity = Vector3.Lerp (m_smoothVelocity, vel, velocityDamping * Time.deltaTime);
			
			// Set the target angle values (due to lag)
			m_smoothTargetAngle = Mathf.Atan2 (m_smoothVelocity.x, m_smoothVelocity.z) * Mathf.Rad2Deg;
		}
		
		// set the target angle to the target rotation straight away
		if (followVelocity == false) {
			// Without followVelocity, the yaw tracks the target's own rotation instead of its
			// travel direction.
			m_smoothTargetAngle = target.eulerAngles.y;
		}
		
		float posHeight = target.position.y + targetOffset.y + height;
		float posYAngle = self.eulerAngles.y;
		currentHeight = self.position.y;
		posYAngle = Mathf.LerpAngle (posYAngle, m_smoothTargetAngle, rotationDamping * Time.deltaTime);
		
		currentHeight = Mathf.Lerp (currentHeight, posHeight, heightDamping * Time.deltaTime);
		Quaternion posRot = Quaternion.Euler (0, posYAngle, 0);
		newPos = target.position + targetOffset;
		if (!lookAtFwd) {
			// Positive when the target moves along the camera's view direction, negative when it
			// moves back toward the camera.
			float facing = Mathf.Sign (self.InverseTransformDirection (vel).z);
			
			vel.y = 0;
			float mag = vel.magnitude;
			
			bool moving = mag > 0.5f;
			
			if (moving) {
				if (facing > 0) {
					if (mag > lastVel) {
						// Speeding up forward pushes the distance factor toward 1 and widens the
						// FOV toward maxFOV. Slowing down keeps the distance but returns the FOV
						// to orgFOV.
						distFactor = Mathf.SmoothDamp (distFactor, 1, ref sVel, Time.deltaTime * 13);
						cam.fieldOfView = Mathf.SmoothDamp (cam.fieldOfView, maxFOV, ref fVel, Time.deltaTime * zoomSpeed);
					} else {
						cam.fieldOfView = Mathf.SmoothDamp (cam.fieldOfView, orgFOV, ref fVel, Time.deltaTime * zoomSpeed);
					}
				} else if (facing < 0) {
					distFactor = Mathf.SmoothDamp (distFactor, -1, ref sVel, Time.deltaTime * 13);
					cam.fieldOfView = Mathf.SmoothDamp (cam.fieldOfView, orgFOV, ref fVel, Time.deltaTime * zoomSpeed);
				} else {
					distFactor = Mathf.SmoothDamp (distFactor, 0, ref sVel, Time.deltaTime * 13);
				}
			} else {
				distFactor = Mathf.SmoothDamp (distFactor, 0, ref sVel, Time.deltaTime * 13);
				cam.fieldOfView = Mathf.SmoothDamp (cam.fieldOfView, orgFOV, ref fVel, Time.deltaTime * zoomSpeed);
			}
			lastVel = mag;
			distFactor = Mathf.Clamp (distFactor, -1, 1);
			dist = distance + distFactor;
			// The distance is kept within -5% to +10% of distance: with 4, the range is 3.8 to
			// 4.4, so a factor of 1 gives 5, which is clamped to 4.4.
			dist = Mathf.Clamp (dist, distance * 0.95f, distance * 1.1f);
			relativeDistance = Mathf.Lerp (relativeDistance, dist, Time.deltaTime * movementSpeed);
		} else {
			// During the intro the distance eases from introDistance toward orgDistance, for
			// example from 10 down to 4.
			lookFwdDistance = Mathf.Lerp (lookFwdDistance, orgDistance, Time.deltaTime * 0.6f);
			relativeDistance = lookFwdDistance;
		}

		// Places the camera behind the target along the smoothed yaw, then applies the damped
		// height separately.
		newPos -= posRot * Vector3.forward * relativeDistance;
		self.position = newPos;
		Vector3 camPos1 = self.position;
		camPos1.y = currentHeight;
		self.position = camPos1;
		// Aims above the target by height times viewHeightRatio: 1.3 × 0.5 gives 0.65.
		self.LookAt (target.position + targetOffset + Vector3.up * height * viewHeightRatio);
	}
}
