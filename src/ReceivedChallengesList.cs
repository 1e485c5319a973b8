/*
 * Holds the prefab for a received-challenge node and the empty-list notice; it defines no methods.
 */
using UnityEngine;

public class ReceivedChallengesList : MonoBehaviour {
	
	[SerializeField]
	private GameObject receivedChallengeNode;
	
	[SerializeField]
	private GameObject noChallengeMsg;

}
