/*
 * Forwards the click to GaragePaintList.Paint, which applies or buys the selected style.
 */
using UnityEngine;

public class GaragePaintButton : MonoBehaviour
{
	
	void OnClick()
    {        
        GaragePaintList.Instance.Paint();
    }
}
