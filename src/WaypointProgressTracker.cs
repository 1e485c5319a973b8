/*
 * Tracks how far an AI car has moved along a waypoint route and moves a target transform ahead of
 * it for steering. On enable it finds the tagged circuit object and stops the AI driving. One
 * second later Set builds this car's own path from its current waypoint index, wrapping through
 * CachedComponents.Instance.waypoints, hands it to circuit.CreatePath, zeroes progress and turns
 * driving back on. While setted is true, Update moves progressDistance forward once the car passes
 * the current progress point and places the target. In SmoothAlongRoute the target sits a
 * speed-scaled distance ahead along the route; in PointToPoint it is the next waypoint once the
 * car comes within pointToPointThreshold. RefreshCar calls Refreshed after a teleport.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WaypointProgressTracker : MonoBehaviour
{
    /// <summary>
    /// True only after Set has built the path; Update does nothing until then.
    /// </summary>
    public bool setted;

	/////////////Unity's inspector vars

	//Unity's fields
	[SerializeField] private Transform[] pointers;
	[SerializeField] private WaypointCircuit circuit; // A reference to the waypoint-based route we should follow
	[SerializeField] private ProgressStyle progressStyle = ProgressStyle.SmoothAlongRoute; // Style of route progress estimation
	public Transform target; //A transform entity that use to when progress style is SmoothAlongRoute strategy
	//Unity's fields


	/////////////Unity's inspector vars




	/////////////Global vars


	//My variables
	private float progressDistance; // The progress round the route, used in smooth mode.
	private int progressNum; // the current waypoint number, used in point-to-point mode.
	private Vector3 lastPosition;
	private float speed;
	private Transform myTransform;
	private VehicleAIControl aiController;
	[SerializeField]
	private int maxTry = 200;
	[SerializeField]
	private float otherLookForTargetOffset = 10f;
	private float lookAheadForTargetOffset = 5f;
	[SerializeField]
	private float lookAheadForTargetFactor = .1f;
	[SerializeField]
	private float lookAheadForSpeedOffset = 10;
	[SerializeField]
	private float lookAheadForSpeedFactor = .2f;
	//speed estimation offset
	[SerializeField]
	private float pointToPointThreshold = 4;
	//object dettaching distance to signed target in PointToPoint style

	#region **********************Mergelenen vars
	float deltaTime;
	#endregion
	//*******************My variables

	/////////////Global vars



	/////////////Properties
	#region **********************Mergelenen properties
	public WaypointCircuit.RoutePoint targetPoint { get; private set; }
	public WaypointCircuit.RoutePoint speedPoint { get; private set; }
	public WaypointCircuit.RoutePoint progressPoint { get; private set; }
	#endregion
	//***************************Mergelenen properties
	/////////////Properties





	private void OnEnable()
	{
		myTransform = transform;

		GameObject wayObj = GameObject.FindGameObjectWithTag(Tags.waypointCircuit);

		// Without a tagged circuit object the method returns before Set is scheduled, so circuit
		// stays unset and Update exits on every frame.
		if (!wayObj)
		{
			return;
		}
		aiController = GetComponent<VehicleAIControl>();
		circuit = wayObj.GetComponent<WaypointCircuit>();
		// Driving stays off until Set runs one second later.
		aiController.SetDriving(false);
		setted = false;

		#region **********************Mergelenen behavior
		deltaTime = 0f;
		lastPosition = myTransform.position;
		#endregion
		//*******************Mergelenen behavior

		progressNum = 0;
		progressDistance = 0f;

		Invoke("Set", 1f);
	}

	public void Set()
	{
		List<Transform> allWaypoints = new List<Transform>();

		int indis = GetComponent<TrackingCarInfo>().currentWaypointInd;
		// An index of -1 is treated as waypoint 0.
		if(indis == -1)
		{
			indis = 0;
		}
		
		int waypointInd = indis;

		if (waypointInd >= CachedComponents.Instance.waypoints.Length)
		{
			waypointInd = 0;
		}

		// maxTry is overwritten with the waypoint count, so the loop makes at most one pass.
		// Example: 5 waypoints starting at index 3 give the order 3, 4, 0, 1, 2. The Contains
		// check ends the loop early if the same Transform turns up again.
		maxTry = CachedComponents.Instance.waypoints.Length;
		while(maxTry > 0)
		{
			maxTry--;
			if(waypointInd == -1)
			{
				waypointInd = 0;
			}
			if(allWaypoints.Contains(CachedComponents.Instance.waypoints[waypointInd]))
			{
				break;
			}
			else
			{
				allWaypoints.Add(CachedComponents.Instance.waypoints[waypointInd]);
			}
			waypointInd++;
			if (waypointInd >= CachedComponents.Instance.waypoints.Length)
			{
				waypointInd = 0;
			}
		}

		circuit.CreatePath(this, allWaypoints);

		setted = true;
		Setted();
	}

	private void Setted()
    {
		Refreshed();

		progressNum = 0;
		if (aiController)
		{
			aiController.SetDriving(true);
		}
    }

	

	private void Update()
	{
		if (!enabled || !circuit || !target || !setted)
		{
			deltaTime = 0f;
			return;
		}
		///////////////////Progress style strategies and track car tips
		if (progressStyle == ProgressStyle.SmoothAlongRoute)
		{
			// deltaTime is the previous frame's value and is zero right after enable or after a
			// skipped frame, so the speed update is skipped rather than dividing by zero.
			if (deltaTime > 0)
			{
				// Smoothed speed in units per second, taken from last frame's displacement and
				// eased toward it by the frame time.
				speed = Mathf.Lerp(speed, (lastPosition - myTransform.position).magnitude / deltaTime, deltaTime);
			}
			// Example: with progressDistance 100 and speed 20, the target is placed 100 + 5 + 0.1
			// * 20 = 107 along the route and faces along the route direction at 100 + 10 + 0.2 *
			// 20 = 114.
			target.position = circuit.GetRoutePoint(this, progressDistance + lookAheadForTargetOffset + lookAheadForTargetFactor * speed).position;
			target.rotation = Quaternion.LookRotation(circuit.GetRoutePoint(this, progressDistance + lookAheadForSpeedOffset + lookAheadForSpeedFactor * speed).direction);
			progressPoint = circuit.GetRoutePoint(this, progressDistance);
			Vector3 progressDelta = progressPoint.position - myTransform.position;
			// A negative dot product means the progress point is behind the car along the route
			// direction. Smooth mode then moves it forward by half the gap, so it closes in over
			// several frames instead of jumping.
			if (Vector3.Dot(progressDelta, progressPoint.direction) < 0)
			{
				progressDistance += progressDelta.magnitude * 0.5f;
			}
			lastPosition = myTransform.position;
		}
		else
		{
			if ((target.position - myTransform.position).magnitude < pointToPointThreshold)
			{
				// The modulo wraps from the last waypoint back to the first.
				progressNum = (progressNum + 1) % circuit.Waypoints(this).Length;
			}

			target.position = circuit.Waypoints(this)[progressNum].position;
			target.rotation = circuit.Waypoints(this)[progressNum].rotation;
			progressPoint = circuit.GetRoutePoint(this, progressDistance);
			Vector3 progressDelta = progressPoint.position - myTransform.position;
			if (Vector3.Dot(progressDelta, progressPoint.direction) < 0)
			{
				progressDistance += progressDelta.magnitude;
			}
			lastPosition = myTransform.position;
		}
		// Stored at the end so that the next frame's speed estimate divides by this frame's time.
		deltaTime = Time.deltaTime;
		///////////////////Progress style strategies and track car tips
    }

    /// <summary>
    /// In PointToPoint style the target must be assigned, because it is moved to waypoint 0.
    /// </summary>
    public void Reset()
    {
	    if (!circuit)
	    {
		    return;
	    }
	    progressDistance = 0f;

		progressNum = 0;
		
		if (progressStyle == ProgressStyle.PointToPoint)
		{
			target.position = circuit.Waypoints(this)[progressNum].position;
			target.rotation = circuit.Waypoints(this)[progressNum].rotation;
		}
    }

	public void Refreshed()
    {
		progressDistance = 0;
		lastPosition = myTransform.position;
    }
    public Vector3 RoutePosition
    {
	    get
	    {
		    return circuit.GetRoutePosition(this, progressDistance);
	    }
    }

	public Vector3 targetPosition
    {
        get { return target.position; }
    }


	public float targetAngle
    {
	    get
	    {
		    Vector3 dir = myTransform.InverseTransformPoint(target.position);
		    // Atan2 of local x over z gives a signed angle in degrees that is positive when the
		    // target is to the right; a target at local (1, 0, 1) gives 45.
		    return Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
	    }
    }

	public Quaternion lookRot
    {
        // Faces along the route direction 15 units ahead of the current progress.
        get { return Quaternion.LookRotation(circuit.GetRoutePoint(this, progressDistance+15).direction); }
    }

	private void OnDrawGizmos()
	{
        if (Application.isPlaying)
        {
	        // Any exception, for example from an unassigned target, is caught and dropped, so
	        // gizmo drawing never throws.
	        try
	        {
		        Gizmos.color = Color.green;
		        Gizmos.DrawLine(myTransform.position, target.position);
		        Gizmos.DrawWireSphere(RoutePosition, 1);
		        Gizmos.color = Color.yellow;
		        Gizmos.DrawLine(target.position, target.position + target.forward);
	        }
	        catch (Exception)
	        {
		        
	        }
        }
	}
	#region **********************Mergelenen classes and enums
	public enum ProgressStyle
	{
		SmoothAlongRoute,
		PointToPoint,
	}
	#endregion
	//*******************Mergelenen classes and enums
}
