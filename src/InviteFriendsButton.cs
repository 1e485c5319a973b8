/*
 * A button component whose OnClick handler runs an empty try block and changes no state.
 */
using UnityEngine;

public class InviteFriendsButton : MonoBehaviour {
	
	
	void OnClick(){

		try{
			
			
		} catch{
			
		}
	}
}
