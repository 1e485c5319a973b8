/*
 * Component whose Start and Update methods contain no code.
 */
using UnityEngine;

public class UploadCloudDataButton : MonoBehaviour 
{

	void Start ()
    {
        
	}

    void Update()
    {
    }
}
