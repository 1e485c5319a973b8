/*
 * A waypoint gate that, while isActive is set, passes this index and the previous one to the
 * TrackingCarInfo of any player or AI car that enters it. When the player's car leaves, it clears
 * the wrong-way hint. The previous index wraps around the cached waypoint list.
 */
using UnityEngine;
#pragma warning disable 618, 114
public class WaypointTrigger : MonoBehaviour
{
    public int index;
    int prevInd;
	Transform player;
	bool levelSetted;
    TrackingCarInfo tracker;
    [SerializeField] bool isActive = true;
    int lapCount = 2;
    private string GoFunc = "GameOver";

	void OnTriggerEnter (Collider col)
	{
        if (!isActive)
        {
            return;
        }
		int layer = col.gameObject.layer;

		if (!Layers.isPlayerLayer(layer) && !Layers.isAILayer(layer))
		{
			return;
		}

		tracker = col.gameObject.GetComponentInParent<TrackingCarInfo>();

		if (tracker == null)
		{
			return;
		}


		// Waypoint 0 wraps to the last index; for example, with 12 waypoints the previous of 0 is
		// 11.
		if (index == 0)
		{
			prevInd = CachedComponents.Instance.waypoints.Length - 1;
		}
		else
		{
			prevInd = index - 1;
		}

		tracker.SetWaypoint(index, prevInd);

	}

	/// <summary>
	/// The wrong-way hint clears when the car leaving is the player.
	/// </summary>
	void OnTriggerExit(Collider col)
	{
		if (!isActive)
		{
			return;
		}
		TrackingCarInfo leaving = col.gameObject.GetComponentInParent<TrackingCarInfo>();
		if ((leaving != null) && (leaving.isPlayer))
		{
			LevelUIs.Instance.WrongWay(false);
		}
	}
}
