/*
 * On click, shares the profile token together with the assigned image through NativeShare, but
 * only when a token is set.
 */
using UnityEngine;

public class ShareMyToken : MonoBehaviour
{
    [SerializeField]Texture2D shareImg;

    void OnClick()
    {
        if (!string.IsNullOrEmpty(GameManager.Instance.profile.token))
        {
            Debug.Log("TOKEN SHARE");
            NativeShare.Share(GameManager.Instance.profile.token, shareImg);
        }
    }
}
