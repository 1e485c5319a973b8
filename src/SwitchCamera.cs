/*
 * On click, calls ChangeCamera(false) on the cached vehicle camera controller, but only while the
 * level is in its playing state.
 */
using UnityEngine;
#pragma warning disable 618

public class SwitchCamera : MonoBehaviour
{

    void OnClick()
    {
        if (!LevelManager.Instance.isPlayingState)
        {
            return;
        }
        CachedComponents.Instance.vehicleCameraController.ChangeCamera(false);
    }

}
