/*
 * On a player-layer trigger entry, asks AIManager to spawn one AI per entry in spawnpoints,
 * passing the ilkSpawner flag along.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISpawner : MonoBehaviour
{
#pragma warning disable
	public List<WaypointTrigger> spawnpoints = new List<WaypointTrigger>();
	[SerializeField]
	private bool ilkSpawner;

	private void OnTriggerEnter(Collider col)
	{
		if (Layers.isPlayerLayer ( col.gameObject.layer ) ) {
			AIManager.Instance.SpawnAIs (spawnpoints.Count, ilkSpawner);
		} 
	}
}
