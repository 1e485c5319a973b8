using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The route along the track's waypoints, on the object tagged "WaypointCircuit". Every car that
/// follows it (its WaypointProgressTracker) gets a route of its own, from the waypoint the car
/// starts at round the circuit and back to it. Distances along a route wrap at its length, so a car
/// can keep lapping.
/// </summary>
public class WaypointCircuit : MonoBehaviour
{
	/// <summary>
	/// A curve through the waypoints instead of straight lines between them.
	/// </summary>
	[SerializeField]
	private bool smoothRoute = true;

	/// <summary>
	/// Distance ahead used to find the route's direction at a point.
	/// </summary>
	private const float directionSample = 0.1f;

	public struct RoutePoint
	{
		public Vector3 position;
		public Vector3 direction;

		public RoutePoint(Vector3 position, Vector3 direction)
		{
			this.position = position;
			this.direction = direction;
		}
	}

	/// <summary>
	/// The waypoints of one car's route, their positions when the route was made (the first one
	/// repeated at the end to close it) and the distance along the route to each of them.
	/// </summary>
	private class Route
	{
		public Transform[] points;
		public Vector3[] positions;
		public float[] distances;
		public float length;
	}

	private Dictionary<WaypointProgressTracker, Route> routes = new Dictionary<WaypointProgressTracker, Route>();

	/// <summary>
	/// Makes (or makes again) the owner's route through the points in their order.
	/// </summary>
	public void CreatePath(WaypointProgressTracker owner, List<Transform> points)
	{
		Route route = new Route();
		route.points = points.ToArray();
		int count = route.points.Length;
		route.positions = new Vector3[count + 1];
		route.distances = new float[count + 1];

		float length = 0f;
		for (int i = 0; i <= count && count > 0; i++)
		{
			route.positions[i] = route.points[i % count].position;
			if (i > 0)
				length += Vector3.Distance(route.positions[i - 1], route.positions[i]);
			route.distances[i] = length;
		}
		route.length = length;

		routes[owner] = route;
	}

	public Transform[] Waypoints(WaypointProgressTracker owner)
	{
		Route route;
		if (routes.TryGetValue(owner, out route))
			return route.points;
		return new Transform[0];
	}

	/// <summary>
	/// The point of the owner's route at that distance and the route's direction there. Before
	/// the owner has a route it is the owner's own position and heading.
	/// </summary>
	public RoutePoint GetRoutePoint(WaypointProgressTracker owner, float dist)
	{
		Vector3 position = GetRoutePosition(owner, dist);
		Vector3 delta = GetRoutePosition(owner, dist + directionSample) - position;
		if (delta == Vector3.zero)
			return new RoutePoint(position, owner.transform.forward);
		return new RoutePoint(position, delta.normalized);
	}

	public Vector3 GetRoutePosition(WaypointProgressTracker owner, float dist)
	{
		Route route;
		if (!routes.TryGetValue(owner, out route) || route.points.Length == 0)
			return owner.transform.position;
		if (route.length <= 0f)
			return route.positions[0];

		dist = dist % route.length;
		if (dist < 0f)
			dist += route.length;

		int count = route.points.Length;
		int segment = 0;
		while (segment < count - 1 && route.distances[segment + 1] < dist)
			segment++;

		float t = Mathf.InverseLerp(route.distances[segment], route.distances[segment + 1], dist);
		if (!smoothRoute || count < 3)
			return Vector3.Lerp(route.positions[segment], route.positions[segment + 1], t);

		return CatmullRom(PositionAt(route, segment - 1), route.positions[segment], route.positions[segment + 1], PositionAt(route, segment + 2), t);
	}

	Vector3 PositionAt(Route route, int index)
	{
		int count = route.points.Length;
		return route.positions[(index % count + count) % count];
	}

	/// <summary>
	/// The curve from p1 (t 0) to p2 (t 1) whose tangents point from p0 to p2 and from p1 to p3.
	/// </summary>
	static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}
