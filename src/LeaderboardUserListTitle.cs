using UnityEngine;

/// <summary>
/// Bu scripti alan nesneye açıklayıcı lokalized text atar.
/// Örneğin o an hangi lider tablosunun açıldığını gösterir.
/// </summary>
[RequireComponent(typeof(UICustomLocalize))]
public class LeaderboardUserListTitle : MonoBehaviour
{

    private GSLeaderboardsUI leaderboardsParent;

    private UICustomLocalize title;

    /// <summary>
    /// Parent and label are looked up once; the object must sit under a GSLeaderboardsUI.
    /// </summary>
    void Awake()
    {
        leaderboardsParent = GetComponentInParent<GSLeaderboardsUI>();
        title = GetComponent<UICustomLocalize>();
    }

    /// <summary>
    /// The title is read again on each enable, so it follows whichever board was opened last.
    /// </summary>
    void OnEnable()
    {
        title.Localize(leaderboardsParent.leaderboardTitle);
    }
}
