/*
 * Holds scene-wide references for a race level and drives the player vehicle through each phase of
 * a round. Awake finds the camera, spawnpoints, waypoint circuit, checkpoints and cup display by
 * tag, and CacheVehicleComponents later binds the spawned player car's components. Round events
 * (OnRoundInit, OnRoundReady, OnRoundStarted, OnRoundFinished, OnTimeOut) forward to the cached
 * vehicle, camera and effects. Checkpoints are chained so that only one is enabled at a time:
 * passing one disables it, records its index in lastCheckpointInd and enables the next, wrapping
 * to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CachedComponents : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, before the GameManager check, so it points at this object even when the
	/// component disables itself.
	/// </summary>
	public static CachedComponents Instance;

	[SerializeField]
	private GameObject dubaParent;

	public GameObject[] levelPrefabs;

	[HideInInspector]
	public GameObject[] spawnpoints;

	[HideInInspector]
	public Transform playerSpawnpoint;

	[HideInInspector]
	public Transform playerRadarObj;

	[HideInInspector]
	public Transform ghostRadarObj;

	/// <summary>
	/// Before CacheVehicleComponents has bound the tracking info, this falls back to the first
	/// waypoint.
	/// </summary>
	[HideInInspector]
	public Transform nextWaypoint
	{
		get
		{
			if (this.playerTrackingInfo == null)
			{
				return this.waypoints[0];
			}
			return this.GetWaypoint(this.playerTrackingInfo.nextPointInd);
		}
	}

	public Transform currentWaypoint
	{
		get
		{
			return this.GetWaypoint(this.playerTrackingInfo.currentWaypointInd);
		}
	}

	[HideInInspector]
	public Transform[] waypoints;

	[HideInInspector]
	public List<ObjectRecorder> replays = new List<ObjectRecorder>();

	[HideInInspector]
	public VehicleCamera vehicleCameraController;

	[HideInInspector]
	public VehicleController vehicleController;

	[HideInInspector]
	public VehicleVisualsFX vehicleFx;

	[HideInInspector]
	public VehicleAudioController vehicleAudio;

	[HideInInspector]
	public TrackingCarInfo playerTrackingInfo;

	[HideInInspector]
	public RefreshCar vehicleRefresh;

	[HideInInspector]
	public ObjectRecorder playerRecorder;

	private IntroReplayer introReplayer;

	[HideInInspector]
	public Transform playerTransform;

	private GameObject mainCamera;

	public Vehicle vehicleBase;

	public int dubCount;

	[SerializeField]
	private List<CheckpointTrigger> checkpoints = new List<CheckpointTrigger>();

	/// <summary>
	/// Index of the last checkpoint passed; -1 means none has been passed this round.
	/// </summary>
	private int lastCheckpointInd = -1;

	private GameObject assist;

	private GameObject waypointsParent;

	private GameObject cupObj;

	private Cup3D cup;

	private RotateBonusObj bonusObj;

	private TrafficConeCollision[] dubs;

	/// <summary>
	/// CacheBehaviours looks up the main camera by tag, so the tagged camera must exist when the
	/// scene loads.
	/// </summary>
	private void Awake()
	{
		CachedComponents.Instance = this;
		if (GameManager.Instance == null)
		{
			base.enabled = false;
			return;
		}
		this.mainCamera = GameObject.FindGameObjectWithTag(Tags.mainCamera);
		this.CacheBehaviours();
		this.CacheSpawnpoints();
		this.CacheWaypointsAndCheckpoints();
		this.CacheOther();
	}

	/// <summary>
	/// ResetDubs turns the cone parent off here; OnRoundStarted turns it back on only for a bonus
	/// stage.
	/// </summary>
	public void OnRoundInit()
	{
		this.ResetDubs();
		this.ResetCheckpoints();
		if (this.cupObj != null)
		{
			this.cupObj.SetActive(false);
		}
		this.vehicleCameraController.DoCameraSettings(this.vehicleBase.cameraSettings);
		// An intro plays only when the vehicle has recorded snapshots and the player carries an
		// IntroReplayer; the intro recorder is disabled while an intro plays.
		bool hasIntro = false;
		if (this.vehicleBase.introData.snapshots.Count > 0)
		{
			this.introReplayer = this.playerTransform.gameObject.GetComponent<IntroReplayer>();
			if (this.introReplayer != null)
			{
				this.introReplayer.PrepareIntro(this.vehicleBase.introData);
				hasIntro = true;
			}
			else
			{
				Debug.LogError("ıNTRO REPLAYER YOK");
			}
		}
		IntroRecorder introRecorder = this.playerTransform.gameObject.GetComponent<IntroRecorder>();
		if (introRecorder)
		{
			introRecorder.enabled = !hasIntro;
		}
		this.vehicleCameraController.RoundInit(hasIntro);
		this.vehicleController.StartAuto(hasIntro);
		// Invoke finds the method by its name, so renaming SetAssistState silently stops this
		// delayed call.
		base.Invoke("SetAssistState", 0.5f);
	}

	public void OnRoundReady(bool stop = false)
	{
		this.vehicleController.SlowDownCar(stop, stop, 45f);
	}

	public void OnRoundStarted()
	{
		this.vehicleCameraController.RoundReady();
		this.vehicleFx.ShowFX(false);
		this.vehicleController.StartAuto(false);
		this.vehicleController.LockThrottle(false);
		this.vehicleController.SlowDownCar(false, false, 45f);
		// Cones are shown only in a bonus stage, with every cone under the parent reactivated.
		this.ActivateTrafficCones(LevelManager.Instance.isBonusStage);
	}

	private void ActivateTrafficCones(bool activate)
	{
		if (this.dubaParent == null)
		{
			return;
		}
		this.dubaParent.SetActive(activate);
		if (activate)
		{
			foreach (TrafficConeCollision cone in this.dubs)
			{
				cone.gameObject.SetActive(true);
			}
		}
	}

	public void OnRoundFinished()
	{
		this.vehicleController.LockInputs(true);
		this.vehicleController.SlowDownCar(true, true, 45f);
		this.vehicleFx.ShowFX(true);
		this.vehicleCameraController.RoundFinished();
	}

	/// <summary>
	/// Runs the same steps as OnRoundFinished.
	/// </summary>
	public void OnBonusRoundFinished()
	{
		this.vehicleController.LockInputs(true);
		this.vehicleController.SlowDownCar(true, true, 45f);
		this.vehicleFx.ShowFX(true);
		this.vehicleCameraController.RoundFinished();
	}

	/// <summary>
	/// Shows the rotating bonus object in place of the cup; it does nothing if no cup object was
	/// found by tag.
	/// </summary>
	public void ActivateBonusObj()
	{
		if (this.cupObj == null)
		{
			return;
		}
		if (this.cup != null)
		{
			this.cup.gameObject.SetActive(false);
		}
		if (this.bonusObj != null)
		{
			this.bonusObj.gameObject.SetActive(true);
		}
		this.cupObj.SetActive(true);
	}

	/// <summary>
	/// Shows the most recently won cup, the last entry in the results list, and hides the bonus
	/// object.
	/// </summary>
	public void CheckWonCup()
	{
		if (this.cup != null && LevelManager.Instance.results.wonCup && LevelManager.Instance.results.cups.Count > 0)
		{
			this.cup.SetCup(LevelManager.Instance.results.cups[LevelManager.Instance.results.cups.Count - 1]);
			this.cup.gameObject.SetActive(true);
			if (this.bonusObj != null)
			{
				this.bonusObj.gameObject.SetActive(false);
			}
			this.cupObj.SetActive(true);
		}
	}

	public void OnTimeOut()
	{
		this.vehicleController.SlowDownCar(true, true, 45f);
	}

	/// <summary>
	/// The early return keeps an already found cup object from being searched for again.
	/// </summary>
	private void CacheOther()
	{
		if (this.cupObj != null)
		{
			return;
		}
		this.cupObj = GameObject.FindGameObjectWithTag(Tags.cup);
		if (this.cupObj != null)
		{
			this.cup = this.cupObj.GetComponentInChildren<Cup3D>(true);
			this.bonusObj = this.cupObj.GetComponentInChildren<RotateBonusObj>(true);
		}
	}

	private void CacheBehaviours()
	{
		this.vehicleCameraController = GameObject.FindGameObjectWithTag(Tags.mainCamera).GetComponentInParent<VehicleCamera>();
	}

	private void CacheSpawnpoints()
	{
		// Random.Range with int arguments excludes the upper bound, so any spawnpoint can be
		// chosen; the chosen one is removed, leaving the others in spawnpoints.
		this.spawnpoints = GameObject.FindGameObjectsWithTag(Tags.spawnpoint);
		GameObject playerSpawn = (this.spawnpoints.Length > 0) ? this.spawnpoints[UnityEngine.Random.Range(0, this.spawnpoints.Length)] : null;
		if (playerSpawn == null)
		{
			Debug.LogError("Spawnpoint yok, kontrol et tag: Spawnpoint");
			return;
		}
		this.playerSpawnpoint = playerSpawn.transform;
		List<GameObject> others = this.spawnpoints.ToList<GameObject>();
		others.Remove(playerSpawn);
		this.spawnpoints = others.ToArray();
	}

	/// <summary>
	/// Waypoints are indexed in child order under the tagged circuit. A waypoint that also has a
	/// CheckpointTrigger gets the next checkpoint number plus its waypoint index; for example,
	/// checkpoints on waypoints 3 and 7 become checkpoints 0 and 1. All start disabled, and the
	/// first is enabled only for a survival mission.
	/// </summary>
	private void CacheWaypointsAndCheckpoints()
	{
		int checkpointInd = 0;
		this.waypointsParent = GameObject.FindGameObjectWithTag(Tags.waypointCircuit);
		if (this.waypointsParent != null)
		{
			WaypointTrigger[] waypointTriggers = this.waypointsParent.GetComponentsInChildren<WaypointTrigger>();
			this.waypoints = new Transform[waypointTriggers.Length];
			for (int i = 0; i < waypointTriggers.Length; i++)
			{
				waypointTriggers[i].index = i;
				this.waypoints[i] = waypointTriggers[i].transform;
				CheckpointTrigger checkpoint = this.waypoints[i].gameObject.GetComponent<CheckpointTrigger>();
				if (checkpoint != null)
				{
					checkpoint.SetIndex(checkpointInd++, i);
					this.checkpoints.Add(checkpoint);
					checkpoint.enabled = false;
				}
			}
			if (GameManager.Instance.HasSurvivalMission() && this.checkpoints.Count != 0)
			{
				this.checkpoints[0].enabled = true;
			}
			return;
		}
		Debug.LogError("Waypoint circuit yok");
	}

	/// <summary>
	/// Recollects the cones, including inactive ones, and stores their count in dubCount.
	/// </summary>
	private void ResetDubs()
	{
		if (this.dubaParent == null)
		{
			return;
		}
		this.dubs = this.dubaParent.GetComponentsInChildren<TrafficConeCollision>(true);
		this.dubCount = this.dubs.Length;
		this.dubaParent.SetActive(false);
	}

	/// <summary>
	/// Unlike CacheWaypointsAndCheckpoints, this also keeps the first checkpoint disabled in a
	/// bonus stage.
	/// </summary>
	public void ResetCheckpoints()
	{
		this.lastCheckpointInd = -1;
		if (this.checkpoints.Count != 0)
		{
			for (int i = 0; i < this.checkpoints.Count; i++)
			{
				this.checkpoints[i].enabled = false;
			}
			if (!LevelManager.Instance.isBonusStage && GameManager.Instance.HasSurvivalMission())
			{
				this.checkpoints[0].enabled = true;
			}
		}
	}

	public void SetAssistState()
	{
		// Unity's bool test on an Object is also false for a destroyed object, so the tag lookup
		// runs again in that case.
		if (!this.assist)
		{
			this.assist = GameObject.FindGameObjectWithTag(Tags.assist);
		}
		if (this.assist)
		{
			this.assist.SetActive(GameManager.Instance.options.assist && !LevelManager.Instance.isBonusStage);
		}
	}

	public void CreateLevelPrefabs()
	{
		int i = 0;
		while (i < this.levelPrefabs.Length)
		{
			Custom.CreateObject(this.levelPrefabs[i], null);
			i++;
		}
	}

	public Transform GetWaypoint(int ind)
	{
		return this.waypoints[ind];
	}

	public void AddRecorder(ObjectRecorder _recorder)
	{
		this.replays.Add(_recorder);
	}

	/// <summary>
	/// Needs the VehicleCamera cached in Awake. Each call also instantiates every level prefab
	/// again.
	/// </summary>
	public void CacheVehicleComponents(GameObject player, Vehicle _vehicleBase, bool autoStart = false)
	{
		this.vehicleBase = _vehicleBase;
		this.playerTransform = player.transform;
		this.vehicleController = player.GetComponent<VehicleController>();
		this.vehicleAudio = player.GetComponent<VehicleAudioController>();
		this.vehicleRefresh = player.GetComponent<RefreshCar>();
		this.vehicleFx = player.GetComponent<VehicleVisualsFX>();
		this.playerRecorder = player.GetComponent<ObjectRecorder>();
		if (this.playerRecorder != null)
		{
			this.AddRecorder(this.playerRecorder);
		}
		TrackingCarInfo trackingInfo = player.GetComponent<TrackingCarInfo>();
		this.playerTrackingInfo = trackingInfo;
		this.CreateLevelPrefabs();
		this.vehicleCameraController.DoCameraSettings(this.vehicleBase.cameraSettings);
		this.vehicleController.SetVehicleSpec(this.vehicleBase.currentSpec.technicSpec);
		trackingInfo.SetVehicleSpec(this.vehicleBase.currentSpec.technicSpec);
	}

	/// <summary>
	/// With 3 checkpoints, passing index 2 gives 3, which wraps to 0. With a single checkpoint,
	/// nothing is re-enabled after it is passed.
	/// </summary>
	public void ActivateNextCheckpoint(int currentCheckpointInd)
	{
		this.checkpoints[currentCheckpointInd].enabled = false;
		this.lastCheckpointInd = currentCheckpointInd;
		int nextInd = currentCheckpointInd + 1;
		if (nextInd >= this.checkpoints.Count)
		{
			if (this.checkpoints.Count == 1)
			{
				return;
			}
			nextInd = 0;
		}
		this.checkpoints[nextInd].enabled = true;
	}

	/// <summary>
	/// With 3 checkpoints and lastCheckpointInd 1, this returns checkpoint 2's waypoint. At index
	/// 2, it returns checkpoint 0's waypoint until the last lap. On the last lap a loop track
	/// returns waypoint 0 and disables checkpoint 0; other tracks return the second-to-last
	/// waypoint.
	/// </summary>
	public int GetNextCheckpointWaypointInd()
	{
		if (this.lastCheckpointInd == -1 || this.checkpoints.Count > this.lastCheckpointInd + 1)
		{
			return this.checkpoints[this.lastCheckpointInd + 1].waypointInd;
		}
		if (this.lastCheckpointInd >= this.checkpoints.Count - 1)
		{
			if (this.playerTrackingInfo.isLastLap())
			{
				if (GameManager.Instance.isLoopTrack)
				{
					this.checkpoints[0].enabled = false;
					return 0;
				}
				return this.waypoints.Length - 2;
			}
			else
			{
				return this.checkpoints[0].waypointInd;
			}
		}
		return 0;
	}

	/// <summary>
	/// Passes are ignored once the player has finished. Checkpoint 0 plays no sound, and
	/// LevelManager is told whether a non-zero checkpoint was passed.
	/// </summary>
	public void PassCheckpoint(int _checkpointInd)
	{
		if (!this.playerTrackingInfo.raceFinishedForPlayer)
		{
			this.ActivateNextCheckpoint(_checkpointInd);
			if (_checkpointInd != 0)
			{
				AudioController.Instance.Checkpoint(true);
			}
			LevelManager.Instance.PassCheckpoint(_checkpointInd != 0);
		}
	}

	/// <summary>
	/// Before any checkpoint is passed, this returns the first checkpoint.
	/// </summary>
	public CheckpointTrigger GetCurrentCheckpoint()
	{
		if (this.lastCheckpointInd == -1)
		{
			return this.checkpoints[0];
		}
		return this.checkpoints[this.lastCheckpointInd];
	}
}
