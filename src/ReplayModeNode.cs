/*
 * Sets up and runs replay playback in the current scene. Awake resets the time scale and hides
 * race-only objects such as the waypoints, lap trigger and assist. It then finds the main camera
 * and spawns the player and AI vehicles in replay mode from GameManager's current replay data.
 * Each enable restarts every spawned replayer, points the vehicle camera at the player's car and
 * broadcasts Initialize, then broadcasts Ready half a second later. When playback finishes in the
 * Replay game mode, the replay panel is swapped for the game over UI one second later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
public class ReplayModeNode : MonoBehaviour
{
	public static ReplayModeNode Instance;
	[SerializeField] private GameObject gameOverUI;
	[SerializeField] private GameObject replayPanelUI;
	[HideInInspector] public Transform playerTransform;

	[HideInInspector] public VehicleCamera vehicleCameraController;
	private GameObject mainCamera;
	private GameObject waypointsParent;
	private GameObject lapTrigger;
	private GameObject finishTrigger;
	private ReplayLevelManager replayLevelManager;
	private Transform frontViewPos;
	private Transform groundViewPos;
	private Transform frontWheelViewPos;
	private Transform backWheelViewPos;
	private Transform smoothFollowPos;
	private CameraSettings camSettings;
	List<ObjectReplayer> createdObjects = new List<ObjectReplayer>();

	/// <summary>
	/// Awake runs once, so vehicles are created only once; later enables only restart them.
	/// </summary>
	void Awake()
	{
		Time.timeScale = 1f;
		Instance = this;
		gameOverUI.SetActive(false);
		replayPanelUI.SetActive(true);
		replayLevelManager = GetComponentInChildren<ReplayLevelManager>();
		waypointsParent = GameObject.FindGameObjectWithTag(Tags.waypointCircuit);
		lapTrigger = GameObject.FindGameObjectWithTag(Tags.lapTrigger);

		// Each tagged object is optional and is disabled only when found.
		GameObject assist = GameObject.FindGameObjectWithTag(Tags.assist);
		if (assist != null)
		{
			assist.SetActive(false);
		}
		if (waypointsParent != null)
		{
			waypointsParent.SetActive(false);
		}
		if (lapTrigger != null)
		{
			lapTrigger.SetActive(false);
		}

		if (mainCamera == null)
		{
			mainCamera = GameObject.FindGameObjectWithTag(Tags.mainCamera);
		}
		// Without a main camera, the vehicle camera lookup and vehicle creation are both skipped.
		if (mainCamera == null)
		{
			Debug.LogError("Main Camera yok");
			return;
		}
		if (vehicleCameraController == null)
		{
			vehicleCameraController = mainCamera.GetComponentInParent<VehicleCamera>();
		}

		CreateObjects();
	}

	void OnEnable()
	{
		Delegates.OnReplayStateChanged += OnReplayStateChanged;
		replayPanelUI.SetActive(true);
		gameOverUI.SetActive(false);
		// A Ready still pending from an earlier enable is cancelled, so only the latest one fires,
		// 0.5 seconds after this Initialize.
		CancelInvoke("Ready");

		Delegates.OnReplayStateChanged?.Invoke(ReplayState.Initialize);
		RestartObjects();
		DoCameraSettings();
		Invoke("Ready", 0.5f);
	}

	void Ready()
	{
		Delegates.OnReplayStateChanged?.Invoke(ReplayState.Ready);
	}

	/// <summary>
	/// Reactivates the main camera; any exception, such as from a missing camera, is ignored.
	/// </summary>
	void OnDisable()
	{
		Delegates.OnReplayStateChanged -= OnReplayStateChanged;

		try
		{
			mainCamera.SetActive(true);
		}
		catch (Exception ex)
		{
		}
	}

	/// <summary>
	/// If PlaybackFinished arrives again within the second, Abort is rescheduled rather than queued
	/// twice.
	/// </summary>
	private void OnReplayStateChanged(ReplayState _replayState)
	{
		if (_replayState.Equals(ReplayState.PlaybackFinished) &&
		    GameManager.Instance.currentGameMode.Equals(typeof(Replay)))
		{
			CancelInvoke("Abort");
			Invoke("Abort", 1f);
		}
	}

	private void StartPlayback()
	{
		Delegates.OnReplayStateChanged?.Invoke(ReplayState.Playback);
	}

	/// <summary>
	/// Does nothing until a player car has set playerTransform. It looks up FrontViewPos and
	/// DriverFrontPos under that car, logging when either is missing, and passes them to the
	/// vehicle camera.
	/// </summary>
	void DoCameraSettings()
	{
		if (playerTransform == null)
		{
			return;
		}
		if (vehicleCameraController == null)
		{
			Debug.LogError("vehicleCameraController  yok");
			return;
		}
		frontViewPos = Custom.SearchHierarchyForBone(playerTransform, "FrontViewPos", false);
		if (frontViewPos == null)
		{
			Debug.LogError("FrontViewPos eksik");
		}

		smoothFollowPos = Custom.SearchHierarchyForBone(playerTransform, "DriverFrontPos", true);
		
		if (smoothFollowPos == null)
		{
			Debug.Log("smooth follow pos yok");
		}
		camSettings = new CameraSettings();
		camSettings.frontViewPos = frontViewPos;
		camSettings.smoothFollowPos = smoothFollowPos;
		vehicleCameraController.DoCameraSettings(camSettings);
		// Toggling the camera object off and on makes its disable and enable handlers run with the
		// new settings.
		vehicleCameraController.gameObject.SetActive(false);
		vehicleCameraController.gameObject.SetActive(true);
	}

	void CreateObjects()
	{
		ReplayData replayData = GameManager.Instance.currentReplayData; 
      
		CreatePlayerVehicle(replayData.player);
		foreach (ReplayObject replayArrayObject in replayData.ais)
		{
			CreateAIVehicle(replayArrayObject);
		}
	}

	/// <summary>
	/// AI cars come from GameManager's AI vehicle list and get no paint style here; an unknown id
	/// is logged and skipped.
	/// </summary>
	void CreateAIVehicle(ReplayObject replayObj)
	{
		VehicleAI vehicle = GameManager.Instance.GetAIVehicleById(replayObj.vehicleId);
		if (vehicle == null)
		{
			Debug.LogError("Vehicle not found: " + replayObj.vehicleId);
			return;
		}
		GameObject prefab = vehicle.prefab;
		Debug.Log(replayObj.vehicleId + " ai oluşacak");
		GameObject racerObj = Custom.CreateObject(prefab, null);
		// The prefab is expected to carry both VehicleController and ObjectReplayer.
		VehicleController controller = racerObj.GetComponent<VehicleController>();
		controller.SwitchToReplayMode();
		ObjectReplayer objRep = racerObj.GetComponent<ObjectReplayer>();
		createdObjects.Add(objRep);
		objRep.PrepareReplay(replayObj);
	}

	/// <summary>
	/// A null replay object spawns nothing. The player's car also hands its audio controller to the
	/// replay level manager.
	/// </summary>
	void CreatePlayerVehicle(ReplayObject replayObj)
	{
		if (replayObj == null)
		{
			Debug.Log("replay obj bulunamadı");
			return;
		}
		Vehicle vehicle = GameManager.Instance.GetVehicleById(replayObj.vehicleId);
		if (vehicle == null)
		{
			Debug.LogError("Vehicle not found: " + replayObj.vehicleId);
			return;
		}
        GameObject prefab = vehicle.playerPrefab;
        Debug.Log(replayObj.vehicleId + " oluşacak");
        GameObject playerObj = Custom.CreateObject(prefab, null);
        replayLevelManager.vehicleAudioController = playerObj.GetComponent<VehicleAudioController>();
        VehicleController pCtrl = playerObj.GetComponent<VehicleController>();
        pCtrl.SwitchToReplayMode();
        ObjectReplayer pRep = playerObj.GetComponent<ObjectReplayer>();
        createdObjects.Add(pRep);
        // Only a recording whose racer type is Player sets playerTransform, which DoCameraSettings
        // requires.
        if (replayObj.racerType == RacerType.Player)
        {
            playerTransform = playerObj.transform;
        }
        SetVehicleStyle vehicleStyle = playerObj.GetComponent<SetVehicleStyle>();
        // vehicleStyleInd indexes the colors for the Color style and the stickers for any other
        // style.
        if (replayObj.vehicleStyle == VehiclePaintStyle.Color) //Type of vehicle style, such as color or pattern/sticker  
        {
            vehicleStyle.SetColor(vehicle.colors[replayObj.vehicleStyleInd].color, vehicle.defaultMaterial, false); // vehicleStyle  demek; renk mi uygulanacak yoksa desen mi
        }
        else
        {
			vehicleStyle.SetStyle(vehicle.stickers[replayObj.vehicleStyleInd].mat, false);
        }
		pRep.PrepareReplay(replayObj); 
	}

	/// <summary>
	/// Reactivates and restarts every spawned replayer on each enable.
	/// </summary>
	void RestartObjects()
	{
		foreach (ObjectReplayer obj in createdObjects)
		{
			obj.gameObject.SetActive(true);
			obj.Restart();
		}
	}

	/// <summary>
	/// Public, so it can also be called directly to end the replay view.
	/// </summary>
	public void Abort()
	{
		replayPanelUI.SetActive(false);
		gameOverUI.SetActive(true);
	}
}
