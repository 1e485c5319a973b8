/*
 * Every frame copies its target's X, Z and yaw onto this transform, keeping its own height, pitch
 * and roll; without a target it uses the player-tagged object.
 */
using UnityEngine;

public class RadarObj : MonoBehaviour {

	private Transform target;
	private Transform m_transform;

	private void Awake(){
		m_transform = transform;
	}

	public void SetTarget(Transform _target){
		// Caches the transform here too so SetTarget works even if called before Awake.
		m_transform = transform;
		target = _target;
	}

	void Update () {
		if (target == null) {
			GameObject _GO = GameObject.FindGameObjectWithTag (Tags.player);
			if(_GO){
				target = _GO.transform;
			}
		}
		if (target == null) {
			return;
		}
		Vector3 _pos = m_transform.position;
		_pos.x = target.position.x;
		_pos.z = target.position.z;
		m_transform.position = _pos;
		
		Vector3 _ea = m_transform.eulerAngles;
		_ea.y = target.eulerAngles.y;
		m_transform.eulerAngles = _ea;
	}
}
