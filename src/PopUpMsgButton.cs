/*
 * Runs its assigned action on click, then closes the shared PopUpMsg.
 */
using UnityEngine;
using System;

public class PopUpMsgButton : MonoBehaviour 
{
	public Action action;
	void OnClick()
	{
        if (action != null)
            action();

        PopUpMsg.Instance.Close ();
	}
}
