using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AI cars of a race. FirstInitialization builds a pool of the level's AI count, hidden;
/// the AISpawner triggers the player drives through bring pool cars onto the track, and a car the
/// player has overtaken and left behind goes back to the pool. A new round clears the track.
/// </summary>
public class AIManager : MonoBehaviour
{
	public static AIManager Instance;

	/// <summary>
	/// Waypoints between the player and the first car spawned ahead of him, and between two cars
	/// spawned together.
	/// </summary>
	[SerializeField]
	private int aheadWaypoints = 3;
	[SerializeField]
	private int waypointSpacing = 2;

	private const string shadowStr = "Shadow";

	private List<VehicleAIControl> pool = new List<VehicleAIControl>();
	private Dictionary<VehicleAIControl, GameObject> radarObjs = new Dictionary<VehicleAIControl, GameObject>();
	private bool initialized;
	private bool playerInTunnel;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		Delegates.OnLevelStateChanged += OnLevelStateChanged;
	}

	void OnDisable()
	{
		Delegates.OnLevelStateChanged -= OnLevelStateChanged;
	}

	/// <summary>
	/// A car refuses to start driving before the round is Ready, so the cars already on the track
	/// are started when it is.
	/// </summary>
	void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.Initialize)
		{
			RemoveAll();
		}
		else if (state == LevelState.Ready || state == LevelState.Started)
		{
			foreach (VehicleAIControl ai in pool)
			{
				if (!ai.gameObject.activeSelf)
					continue;
				WaypointProgressTracker tracker = ai.GetComponent<WaypointProgressTracker>();
				if (tracker != null && tracker.setted)
					ai.SetDriving(true);
			}
		}
	}

	/// <summary>
	/// Builds the pool once per race: the overtake cars in GameManager's turn, or the AI cars in
	/// order when there are none, each with the technic spec of its level.
	/// </summary>
	public void FirstInitialization()
	{
		if (initialized)
			return;
		initialized = true;

		GameManager gameManager = GameManager.Instance;
		int count = LevelAICount();
		for (int i = 0; i < count; i++)
		{
			VehicleAIObj aiObj = gameManager.GetOvertakeAI();
			if (aiObj == null && gameManager.aiVehicles.Length > 0)
				aiObj = gameManager.aiVehicles[i % gameManager.aiVehicles.Length];
			if (aiObj == null || aiObj.self.prefab == null)
				break;

			gameManager.InitAISpecs(aiObj);
			CreateAI(aiObj.self);
		}
	}

	void CreateAI(VehicleAI aiInfo)
	{
		GameObject car = Custom.CreateObject(aiInfo.prefab);
		car.SetActive(false);

		VehicleAIControl ai = car.GetComponent<VehicleAIControl>();
		ai.aiInfo = aiInfo;
		if (aiInfo.technicSpec != null)
		{
			car.GetComponent<VehicleController>().SetVehicleSpec(aiInfo.technicSpec);
			car.GetComponent<TrackingCarInfo>().SetVehicleSpec(aiInfo.technicSpec);
		}
		pool.Add(ai);
	}

	/// <summary>
	/// AI count of the game: a challenge's or career event's level values, otherwise the track's
	/// count for the highest vehicle level it defines at or below the player's car. Demo and
	/// replay games have none.
	/// </summary>
	int LevelAICount()
	{
		GameManager gameManager = GameManager.Instance;
		Type mode = gameManager.currentGameMode;

		if (mode == typeof(ChallengerMode))
		{
			ChallengerGame game = gameManager.currentChallengerGame;
			return game != null && game.level_values != null ? game.level_values.aiCount : 0;
		}
		if (mode == typeof(ChallengedMode))
		{
			ChallengedGame game = gameManager.currentChallengedGame;
			return game != null && game.challenger_result != null && game.challenger_result.level_values != null ? game.challenger_result.level_values.aiCount : 0;
		}
		if (mode == typeof(Career))
		{
			CareerEvent careerEvent = gameManager.SelectEventById(gameManager.currentSeasonId, gameManager.currentEventId);
			return careerEvent != null && careerEvent.levelValues != null ? careerEvent.levelValues.aiCount : 0;
		}
		if (mode == typeof(Demo) || mode == typeof(Replay) || gameManager.currentTrack == null)
			return 0;

		int vehicleLevel = gameManager.GetUserCurrentVehicle().currentLevel;
		int count = 0;
		int bestLevel = int.MinValue;
		foreach (KeyValuePair<int, int> item in gameManager.currentTrack.aiCountByVehicleLevel)
		{
			if (item.Key <= vehicleLevel && item.Key > bestLevel)
			{
				bestLevel = item.Key;
				count = item.Value;
			}
		}
		return count;
	}

	/// <summary>
	/// Brings up to count hidden cars onto the track. The first spawner puts them on the spawn
	/// points the player did not get; the others put them on waypoints ahead of the player.
	/// </summary>
	public void SpawnAIs(int count, bool firstSpawner)
	{
		if (CachedComponents.Instance == null || CachedComponents.Instance.playerTrackingInfo == null)
			return;

		TrackingCarInfo player = CachedComponents.Instance.playerTrackingInfo;
		Transform[] waypoints = CachedComponents.Instance.waypoints;
		GameObject[] spawnpoints = firstSpawner ? CachedComponents.Instance.spawnpoints : new GameObject[0];

		int spawned = 0;
		int aheadSpawned = 0;
		for (int i = 0; i < pool.Count && spawned < count; i++)
		{
			VehicleAIControl ai = pool[i];
			if (ai.gameObject.activeSelf)
				continue;

			Transform point;
			int waypointInd;
			int laps = player.laps;
			if (spawned < spawnpoints.Length)
			{
				point = spawnpoints[spawned].transform;
				waypointInd = WaypointIndexOf(point, waypoints);
			}
			else
			{
				if (waypoints == null || waypoints.Length == 0)
					break;
				waypointInd = Mathf.Max(player.currentWaypointInd, 0) + aheadWaypoints + aheadSpawned * waypointSpacing;
				// A waypoint past the circuit's end lies past the line (at waypoint 0): a lap further.
				laps += waypointInd / waypoints.Length;
				waypointInd %= waypoints.Length;
				point = waypoints[waypointInd];
				aheadSpawned++;
			}

			Spawn(ai, point, waypointInd, laps);
			spawned++;
		}
	}

	/// <summary>
	/// The car's route starts at its waypoint (WaypointProgressTracker builds it from there), on
	/// the lap that waypoint is on.
	/// </summary>
	void Spawn(VehicleAIControl ai, Transform point, int waypointInd, int laps)
	{
		Transform car = ai.transform;
		car.position = point.position;
		car.rotation = point.rotation;

		TrackingCarInfo info = ai.GetComponent<TrackingCarInfo>();
		info.currentWaypointInd = waypointInd;
		info.latestWaypointInd = waypointInd;
		info.laps = laps;

		ai.activateShadow = !playerInTunnel;
		ai.gameObject.SetActive(true);

		Rigidbody body = ai.GetComponent<Rigidbody>();
		if (body != null)
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}

		if (RadarUI.Instance != null)
		{
			GameObject radarObj;
			if (!radarObjs.TryGetValue(ai, out radarObj) || radarObj == null)
			{
				radarObj = RadarUI.Instance.CreateRadarObj(car);
				radarObjs[ai] = radarObj;
			}
			radarObj.SetActive(true);
		}
	}

	/// <summary>
	/// The waypoint a spawn point stands on, or else the nearest one; -1 without waypoints.
	/// </summary>
	int WaypointIndexOf(Transform point, Transform[] waypoints)
	{
		WaypointTrigger trigger = point.GetComponent<WaypointTrigger>();
		if (trigger != null)
			return trigger.index;

		int nearest = -1;
		float nearestDistance = float.MaxValue;
		for (int i = 0; waypoints != null && i < waypoints.Length; i++)
		{
			float distance = Vector3.Distance(point.position, waypoints[i].position);
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				nearest = i;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Hides the car and its radar mark; it waits in the pool for the next spawner.
	/// </summary>
	public void RemoveAI(VehicleAIControl ai)
	{
		if (ai == null)
			return;
		ai.gameObject.SetActive(false);
		GameObject radarObj;
		if (radarObjs.TryGetValue(ai, out radarObj) && radarObj != null)
			radarObj.SetActive(false);
	}

	void RemoveAll()
	{
		foreach (VehicleAIControl ai in pool)
		{
			if (ai != null && ai.gameObject.activeSelf)
				RemoveAI(ai);
		}
	}

	/// <summary>
	/// The tunnel's dim light casts no car shadows: while the player is in a tunnel the AI cars'
	/// shadows are hidden and no longer follow the distance to the player.
	/// </summary>
	public void PlayerInTunnel(bool inTunnel)
	{
		if (playerInTunnel == inTunnel)
			return;
		playerInTunnel = inTunnel;

		foreach (VehicleAIControl ai in pool)
		{
			ai.activateShadow = !inTunnel;
			if (!inTunnel)
				continue;
			Transform shadow = Custom.SearchHierarchyForBone(ai.transform, shadowStr, true);
			if (shadow != null)
				shadow.gameObject.SetActive(false);
		}
	}
}
