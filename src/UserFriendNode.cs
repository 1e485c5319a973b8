/*
 * Displays one friend row: name, photo, a game-services badge, and a delete button set from the
 * friend's id and deleted flag.
 */
using System;
using System.Linq;
using UnityEngine;

public class UserFriendNode : MonoBehaviour
{
    [SerializeField]UILabel username;
    [SerializeField]UITexture photo;
    [SerializeField]Texture2D defaultPhoto;
    [SerializeField]GameObject fbSocial;
    [SerializeField]GameObject gcSocial;
    bool photoOk;
    DeleteFriendButton deleteButton;

    public void Set(UserFriend info)
    {
        // info.source must exactly match a SocialMediaName member name, or Enum.Parse throws.
        SocialMediaName source = (SocialMediaName)Enum.Parse(typeof(SocialMediaName), info.source);

        photo.gameObject.SetActive(true);

        // A photo is requested only while the default picture is still shown.
        if (photo.mainTexture == defaultPhoto) //This avoids the same photo from being requested multiple times.
        {
            GameManager.Instance.GetFriendPhoto(info.mediaId, source, photo);
        }

        username.text = info.displayName;
        gcSocial.SetActive(source == SocialMediaName.GameServices);

        deleteButton = GetComponentInChildren<DeleteFriendButton>();
        // A deleted value of 1 marks the friend as deleted; any other value counts as not deleted.
        deleteButton.Set(info.clientId, info.deleted == 1 ? true : false);
    }
}
