/*
 * Holds an inspector-assigned array of waypoint transforms; Awake does nothing.
 */
using UnityEngine;

public class WaypointParent : MonoBehaviour
{
	public Transform[] waypoints;

	private void Awake()
	{
		
	}
}
