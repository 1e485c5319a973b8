/*
 * Resets a traffic cone to its start pose on enable and awards one bonus when the player or a car
 * hits it, hiding it two seconds later. Right after enabling, the cone stays kinematic and the
 * duba and car layers ignore each other until the Ignore coroutine resumes.
 */
using UnityEngine;
using System.Collections;

public class TrafficConeCollision : MonoBehaviour
{
	private bool hit;
	private const string hideFunc= "Hide";
	private Transform m_transform;
	private Vector3 orgPos;
	private Quaternion orgRot;
	private Rigidbody m_rigid;
	private BoxCollider myCollider;
	private Collider playerCol;

	private void Awake(){
		m_rigid = GetComponent<Rigidbody>();
		m_transform = transform;
		myCollider = GetComponent<BoxCollider>();
		orgPos = m_transform.localPosition;
		orgRot = m_transform.localRotation;
	}

	private void OnEnable()
	{
		hit = false;
		CancelInvoke(hideFunc);
		ResetPosition();

		// IgnoreLayerCollision is global, so until then no duba-layer object collides with any
		// car-layer object.
		Physics.IgnoreLayerCollision(Layers.duba, Layers.car);
		StartCoroutine(Ignore());
	}
	
	private IEnumerator Ignore()
	{
		yield return Yielders.Get(1);
		m_rigid.isKinematic = false;
		Physics.IgnoreLayerCollision(Layers.duba, Layers.car, false);
		if(playerCol != null)
			IgnoreCollision(false, playerCol);
	}

	private void OnCollisionEnter(Collision col)
	{
		// hit limits the bonus to one per enable.
		if (hit)
			return;

		int layer = col.gameObject.layer;
		if (Layers.isPlayerLayer(layer)  || layer == Layers.car) {
			hit = true;
			// The collider is remembered so Ignore can turn collision with it back on at the next
			// enable.
			IgnoreCollision(true, col.collider);
			LevelManager.Instance.BonusPlus();
			Invoke(hideFunc, 2);
		}
	}

	private void IgnoreCollision(bool ignore, Collider col){
		playerCol = col;
		Physics.IgnoreCollision(myCollider, col, ignore);
	}

	private void Hide()
	{
		gameObject.SetActive(false);
	}

	private void ResetPosition()
	{
		// Velocity is cleared and the body made kinematic so it stays at the restored pose until
		// Ignore releases it.
		m_rigid.velocity = Vector3.zero;
		
		m_transform.localPosition = orgPos;
		m_transform.localRotation = orgRot;

		m_rigid.isKinematic = true;
	}
}
