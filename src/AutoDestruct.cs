/*
 * Polls every five frames whether the particle system and its children are still alive, then
 * deactivates or destroys the object once they are finished.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestruct : MonoBehaviour
{
	public bool OnlyDeactivate = true;
	
	void OnEnable() { StartCoroutine(CheckIfAlive()); }

	IEnumerator CheckIfAlive ()
	{
		while (true)
		{
			for(int i=0;i<5;i++)
				yield return null;

			if ( !GetComponent<ParticleSystem> ().IsAlive(true) ) {
				// Deactivating, the default, lets the object be enabled again, which restarts this
				// check through OnEnable.
				if(OnlyDeactivate) {
					gameObject.SetActive(false);
				}
				else
					Destroy(this.gameObject); 
				
				break;
			}
			
		}
	}
}
