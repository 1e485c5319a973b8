/*
 * Every frame, moves this object to a position built from trans and copies trans's rotation.
 */
using UnityEngine;

public class TrackObjTest : MonoBehaviour 
{
	public Transform trans;
	public float dist = -5;
	public float downDist = 3;
	void Update () 
	{
		Vector3 pos = trans.position + trans.TransformPoint (Vector3.forward * 3) + trans.TransformPoint (Vector3.down * 2);
	
		transform.position = pos;
		transform.rotation = trans.rotation;
	}
}
