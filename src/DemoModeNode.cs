/*
 * Prepares a scene for demo play: hides the waypoint circuit and checkpoints, finds the player car
 * or spawns one from the user's current vehicle, moves it to the tagged spawnpoint and points the
 * camera at its "DriverFrontPos" bone.
 */
using UnityEngine;

public class DemoModeNode : MonoBehaviour
{
	private GameObject spawnpoint;
	private VehicleCamera cam;
	private VehicleController playerCar;

	private void Start()
	{
		WaypointCircuit circuit = FindObjectOfType<WaypointCircuit>();
		if (circuit != null)
			circuit.gameObject.SetActive(false);

		GameObject checkpointsParent = GameObject.FindGameObjectWithTag(Tags.checkpointsParent);
		if (checkpointsParent != null)
			checkpointsParent.gameObject.SetActive(false);

		cam = FindObjectOfType<VehicleCamera>();
		playerCar = FindObjectOfType<VehicleController>();
		if (playerCar == null) {
			Vehicle _vehicle = GameManager.Instance.GetUserCurrentVehicleDetails ();
			GameObject player = Custom.CreateObject ( _vehicle.playerPrefab );
			playerCar = player.GetComponent<VehicleController> ();
		}

		spawnpoint = GameObject.FindGameObjectWithTag(Tags.spawnpoint);
		if(spawnpoint != null) {
						playerCar.transform.position = spawnpoint.transform.position;
						playerCar.transform.rotation = spawnpoint.transform.rotation;
				}
		// The camera target is only set when none was assigned, so a target chosen elsewhere is
		// kept.
		if(cam != null && playerCar != null && cam.target == null)
			cam.SetTarget( Custom.SearchHierarchyForBone(playerCar.transform, "DriverFrontPos") );
	}
}
