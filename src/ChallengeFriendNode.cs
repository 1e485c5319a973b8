/*
 * One row of the challenge list, bound to the UserFriend object held by its parent
 * CreatedListNode. On enable it fills its name, vehicle icon, source badge and the friend's high
 * score for the current track and main mission type. A click flips its toggle and reports the new
 * state to ChallengeFriendList. Select lets the list set the state without being called back.
 */
using UnityEngine;

public class ChallengeFriendNode : MonoBehaviour
{
    [SerializeField]
    private UILabel friendName;
    [SerializeField]
    private UISprite vehicleSprite;

    [SerializeField]
    private GameObject fbSprite;
    [SerializeField]
    private GameObject gsSprite;

    [SerializeField]
    private UILabel score;
    
    [SerializeField]
    private UIToggle toggle;

    private UserFriend friend;

    private ChallengeFriendList friendlist;

    /// <summary>
    /// The toggle is always re-read from the children here, replacing any value set in the
    /// inspector.
    /// </summary>
    void Awake()
    {
        toggle = GetComponentInChildren<UIToggle>();
        friendlist = GetComponentInParent<ChallengeFriendList>();
    }

    /// <summary>
    /// Each row starts selected, in the list too. A row whose bound object is not a UserFriend
    /// hides itself and skips setup.
    /// </summary>
    void OnEnable()
    {
        toggle.value = true;

        var listNode = GetComponentInParent<CreatedListNode>();
        var o = listNode.GetObject();
        if (o is UserFriend)
        {
            friend = o as UserFriend;
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }
        friendlist.Toggle(true, friend.clientId);

        friendName.text = friend.displayName;

        GameManager.Instance.SetVehicleIcon(friend.currentVehicleId, vehicleSprite);

        // A badge shows only when the source string equals the enum name exactly; for any other
        // source both badges stay hidden.
        gsSprite.SetActive(friend.source.Equals(SocialMediaName.GameServices.ToString()));
        fbSprite.SetActive(friend.source.Equals(SocialMediaName.Facebook.ToString()));

        // The high score is looked up for levelTrackName, the main mission type and this friend,
        // then formatted by that same mission type.
        score.text = Custom.ToScoreFormat(GameManager.Instance.MainMission().missionType, GameManager.Instance.GetFriendHiScoreForTrack(GameManager.Instance.levelTrackName,GameManager.Instance.MainMission().missionType, friend.clientId), false);
    }

    /// <summary>
    /// The id is returned so that SelectAll can rebuild its list. The toggle change here is not
    /// reported to the list.
    /// </summary>
    public long Select(bool isSelected)
    {
        toggle.value = isSelected;

        return friend.clientId;
    }

    void OnClick()
    {
        // The toggle is flipped first, so the list receives the state the row now shows.
        toggle.value = !toggle.value;

        friendlist.Toggle(toggle.value,friend.clientId);
    }
}
