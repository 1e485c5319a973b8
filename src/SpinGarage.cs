/*
 * Spins the garage object about the world y axis and manages the main camera view. FixedUpdate
 * applies auto-rotation and, after a drag, a slow-down. ManualRotate turns the object directly
 * from drag deltas. OnDragEnd starts the slow-down and schedules StopManual for 1.5 seconds later,
 * which restores the speed and keeps the drag's spin sign. Enabling restores the saved local
 * poses, and OnLevelLoading turns on auto-rotation and a field-of-view zoom.
 */
using UnityEngine;

public class SpinGarage : MonoBehaviour {

    public static SpinGarage Instance;

	public bool					autoRotate;

	[SerializeField]
	private Transform lookAtTarget;

	[SerializeField]
	private float zoomSpeed = 10f;
	
	[SerializeField]
	private float distance = 5f;
	
	[SerializeField]
    private float ySpeed = 30f;

	[SerializeField]
	private float minFov = 30f;
	
	[SerializeField]
	private float maxFov = 40f;

	[SerializeField]
	private float yMinLimit;

	[SerializeField]
	private float yMaxLimit = 80f;
	
	[SerializeField]
	private float distanceMin = 4f;
	
	[SerializeField]
	private float distanceMax = 10f;

	[SerializeField]
	private float rotationSpeed	= 0.35f;

	[HideInInspector]
	public bool manual;

	private bool zoomCamera;

	private Transform 	cam;
	private Quaternion 	orgCamRot;
	private Vector3 	orgCamPos;

    private float y;

	private Camera _camera;
	private float smoothScroll;
	private Vector2 spinDelta;

	private Transform 	mTransform;
	private Vector3 	myOrgPos;
	private Quaternion 	myOrgRot;

	/// <summary>
	/// velocity serves as the lerp fraction in FixedUpdate and as a multiplier in ManualRotate.
	/// Awake sets it to orgVelocity, 0.5.
	/// </summary>
	private float velocity	= 0.8f;
	private float orgVelocity	= 0.5f;

	/// <summary>
	/// Its sign sets the spin direction. Awake flips it to -0.4, and after a drag it keeps the
	/// drag's sign with magnitude 0.4.
	/// </summary>
	private float direction = 0.4f;

	private bool canRotate = true;

	private bool slowDown = false;

	/// <summary>
	/// Method name used with Invoke and CancelInvoke.
	/// </summary>
	private string stopManualFunc = "StopManual";

	public void Reset(){
		CancelInvoke("ActivateRotate");

		zoomCamera = false;
		canRotate = true;
		
		cam.localPosition = orgCamPos;
		cam.localRotation = orgCamRot;
		
		mTransform.localPosition = myOrgPos;
		mTransform.localRotation = myOrgRot;
	}

	Vector3 orgCamAngles;
	void Awake(){
        Instance = this;
		mTransform = transform;
		myOrgPos = mTransform.localPosition;
		myOrgRot = mTransform.localRotation;

		velocity = orgVelocity;

		direction *= -1;
		
		// The camera is found by tag, and its pose is saved so Reset and OnDisable can restore it.
		GameObject mainCamera = GameObject.FindGameObjectWithTag(Tags.mainCamera);
		
		if(mainCamera != null){
			cam = mainCamera.transform;
			orgCamRot = cam.localRotation;
			orgCamPos = cam.localPosition;
			orgCamAngles = cam.eulerAngles;
			Vector3 angles = cam.eulerAngles;
			y = angles.x;
			_camera = cam.GetComponent<Camera>();
		}
	}
	
	void OnEnable (){
		Reset();
	}

	void FixedUpdate () {

		if(!canRotate ) return;

		//<------ slow down
		if( slowDown ){
			// While slowing down, velocity decays toward 0 and each step rotates by a shrinking
			// fraction of rotationSpeed times direction, which eases out the drag spin.
			velocity = Mathf.Lerp( velocity , 0f , Time.fixedDeltaTime *11f );
			mTransform.rotation  = Quaternion.Lerp( mTransform.rotation , Quaternion.Euler( 0f , -rotationSpeed * direction *1f , 0f ) * mTransform.rotation , velocity );
		} 

		//<------ auto rotation
		if( !manual && autoRotate ){
			// Example: rotationSpeed 0.35 and direction -0.4 give a 0.7 degree step, and with
			// velocity 0.5 the lerp moves about 0.35 degrees per fixed update.
			mTransform.rotation  = Quaternion.Lerp( mTransform.rotation , Quaternion.Euler( 0f , -rotationSpeed*5 * direction *1f , 0f ) * mTransform.rotation , velocity );
		}
		
		if( zoomCamera  ){
			// During loading the field of view eases toward 40.
			_camera.fieldOfView = Mathf.Lerp( _camera.fieldOfView, 40f, Time.fixedDeltaTime *1f );		
		} 

	}
	
	/// <summary>
	/// Adds or subtracts one full turn when the angle lies beyond ±360, then clamps. Example: 400
	/// becomes 40 before clamping.
	/// </summary>
	float ClampAngle (float angle , float min , float max ) {
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}


	public void ManualRotate (Vector2 delta) {
		direction = delta.x;
		float tY = delta.y;

		// A new drag cancels a pending StopManual and the slow-down, so the restore does not cut
		// in mid-drag.
		CancelInvoke( stopManualFunc );
		slowDown = false;
		velocity = orgVelocity;

		manual = true;

		// Mostly horizontal drags rotate the object, and drags over 50 units are damped. Example:
		// delta.x 60 gives velocity 0.15 and a turn of -60 × 0.35 × 0.15 = -3.15 degrees. Mostly
		// vertical drags only change y, by 0.6 per call.
		if( Mathf.Abs( direction ) > Mathf.Abs( tY ) ){
			if( Mathf.Abs(direction) > 50 ){
				velocity *= 0.3f;
			}
				mTransform.Rotate(0 , direction *-rotationSpeed * velocity , 0 );
		} else{

			y -= Mathf.Sign ( tY ) * ySpeed * 0.02f;

		}
		
	}

	public void OnDragEnd () {
		CancelInvoke( stopManualFunc );
		// Clearing manual lets auto-rotation resume at once, alongside the slow-down, when
		// autoRotate is on.
		slowDown = true;
		manual = false;
		Invoke( stopManualFunc , 1.5f);
	}

	void StopManual(){
		direction = Mathf.Sign ( direction ) * 0.4f;
		slowDown = false;
		velocity = orgVelocity;
	}
	
	void OnDisable(){
		// The camera pose is restored only if a tagged camera was found in Awake.
		if (cam) {
			cam.localPosition = orgCamPos;
			cam.localRotation = orgCamRot;
		}
		
		zoomCamera = false;
	}
	
	public void OnLevelLoading(){
		StopManual();

		autoRotate = true;

		zoomCamera = true;
	}
}
