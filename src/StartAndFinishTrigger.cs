/*
 * Calls RoundTriggered on the TrackingCarInfo above any collider that enters this trigger.
 */
using UnityEngine;
public class StartAndFinishTrigger : MonoBehaviour
{
	private void OnTriggerEnter (Collider col) {
		col.GetComponentInParent<TrackingCarInfo>().RoundTriggered();
	}
}
