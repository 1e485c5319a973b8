/*
 * Keeps the radar centred under the player-tagged object, matching its X, Z and yaw, and creates
 * blips as its children through CreateRadarObj.
 */
using UnityEngine;

public class RadarUI : MonoBehaviour
{
	public static RadarUI Instance;
	[SerializeField]
	private GameObject otherRadarObj;

	private Transform target;
	private Transform m_transform;
	private void Awake()
	{
		Instance = this;
		m_transform = transform;
	}

	private void Update()
	{
		if (target == null) {
			GameObject _GO = GameObject.FindGameObjectWithTag (Tags.player);
			if (_GO) {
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

	public GameObject CreateRadarObj(Transform _target = null){
		GameObject _prefab = otherRadarObj;
		// Copying the prefab's local scale, rotation and position places the blip relative to the
		// radar as in the prefab; the prefab needs a RadarObj component when a target is given.
		GameObject _GO = Custom.CreateObject (_prefab, transform);
		_GO.transform.localScale = _prefab.transform.localScale;
		_GO.transform.localRotation = _prefab.transform.localRotation;
		_GO.transform.localPosition = _prefab.transform.localPosition;

		// Without a target, the new RadarObj falls back to following the player tag.
		if (_target != null) {
			_GO.GetComponent<RadarObj> ().SetTarget (_target);
		}

		return _GO;
	}
}
