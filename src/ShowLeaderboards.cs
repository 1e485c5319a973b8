/*
 * Its Start and Update are empty, so it adds no behavior.
 */
using UnityEngine;

public class ShowLeaderboards : MonoBehaviour {

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
