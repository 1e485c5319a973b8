/*
 * Declares the Unity OnEnable and Update hooks with empty bodies, so attaching it changes no
 * behaviour.
 */
using UnityEngine;

public class ChallengesUI : MonoBehaviour {

	void OnEnable () {
	
	}

	void Update () {
	
	}
}
