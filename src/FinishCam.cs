/*
 * Drives a finish-line camera rig that takes over from the main camera when a round finishes. It
 * listens for level state changes and swaps the two cameras. In LateUpdate it aims at the player,
 * shakes briefly when close, zooms with distance and tracks the player along Z for about six
 * seconds.
 */
using UnityEngine;

public class FinishCam : MonoBehaviour {
	
	private Camera cam;
	private Transform m_transform;
	private Transform camTransform;
	private GameObject mainCamera;
	private Transform playerTransform
	{
		get{
			return CachedComponents.Instance.playerTransform;
		}
	}
	
#pragma warning disable
	[SerializeField]
	private bool shake = true;
	[SerializeField]
	private bool zoom = true;
	[SerializeField]
	private float fovDamp = 4;
	private float minFov = 40;
	private bool follow = true;
	private Vector3 pos;
	private float orgFov;
	private Vector3 orgPos;
	private float distanceToPlayer;
	private float shakeTimer;

	private void Awake(){
		m_transform = transform;
		orgPos = m_transform.position;
		// The rig's first child must carry the Camera; the other methods use it directly.
		camTransform = m_transform.GetChild(0);
		if (camTransform != null) {
			cam = camTransform.GetComponent<Camera>();
			orgFov = cam.fieldOfView;
		}
		mainCamera = GameObject.FindGameObjectWithTag(Tags.mainCamera);
	}
	
	private void OnEnable(){

		camTransform.localRotation = Quaternion.identity;
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}
	
	private void OnDisable(){
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
	}
	
	private void OnLevelStateChanged(LevelState levelState)
	{
		if(levelState.Equals(LevelState.RoundFinished)){
			// Following starts after 0.1 s and stops after 6 s, after which the field of view
			// eases back to orgFov.
			Invoke("StartFollow",0.1f);
			Invoke("StopFollow", 6f);
			m_transform.position = orgPos;
			mainCamera.SetActive(false);
			camTransform.gameObject.SetActive(true);
		}else{
			mainCamera.SetActive(true);
			camTransform.gameObject.SetActive(false);
		}
	}
	
	private void LateUpdate()
	{
		if(!camTransform.gameObject.activeSelf)
			return;

		if(zoom || shake)
			distanceToPlayer = Vector3.Distance(camTransform.position, playerTransform.position);
		
		if(shake){
			
			// Shake runs only in the first 0.3 s spent within 5 units; the timer restarts once the
			// player is farther away.
			if(distanceToPlayer < 5){
				shakeTimer += Time.deltaTime;
				if(shakeTimer < 0.3f)
					camTransform.localRotation = Quaternion.Euler(Mathf.PingPong(Time.time * 30f, 3), 0,0);
			}else{
				shakeTimer = 0;
			}
			
		}
		// Field of view narrows by 1.8 per unit of distance, down to minFov. With orgFov 60 at 10
		// units, the target is 42.
		if(zoom)
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Max(orgFov - distanceToPlayer*1.8f, minFov), Time.deltaTime*fovDamp);
		
		if(follow){
			pos = m_transform.position;
			// Keeps the rig easing toward 10 units behind the player on Z, leaving X and Y as they
			// are.
			pos.z = Mathf.Lerp(pos.z, CachedComponents.Instance.playerTransform.position.z - 10f, Time.deltaTime*3f);
			m_transform.position = pos;
		}else{
			// This runs alongside the zoom lerp above, at 0.15 of fovDamp.
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, orgFov, Time.deltaTime*fovDamp*.15f);
		}
		
		m_transform.LookAt (CachedComponents.Instance.playerTransform);
	}

	private void StopFollow()
	{
		follow = false;
	}

	private void StartFollow()
	{
		follow = true;
	}

}
