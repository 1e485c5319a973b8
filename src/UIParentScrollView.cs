/*
 * Declares empty Start and Update callbacks, so this component performs no work.
 */
using UnityEngine;

public class UIParentScrollView : MonoBehaviour {
	void Start () {
	
	}

	void Update () {

	}
}
