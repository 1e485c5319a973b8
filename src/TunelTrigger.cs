/*
 * Forwards every stay and exit on this trigger to the TunelSetter above it, identifying itself by
 * its GameObject.
 */
using UnityEngine;

public class TunelTrigger : MonoBehaviour
{
	TunelSetter setter;

	void Awake()
	{
		setter = GetComponentInParent<TunelSetter>();
	}

	void OnTriggerExit (Collider col)
	{
		setter.OnExit(gameObject);
	}

	void OnTriggerStay(Collider col)
	{
		setter.OnStay(gameObject);
	}
	
}
