/*
 * Shows a banner at the top of the screen through the static Instance. It shows an error, info or
 * achievement layout. Each message snaps the banner to hidePos and slides it to topAnchor while
 * fading in. Unless told otherwise, a Hide call three seconds later slides it back.
 */
using UnityEngine;

public class TopMsgUI : MonoBehaviour
{
	public static TopMsgUI Instance;

	[SerializeField]
    private GameObject errorObj;

	[SerializeField]
	private GameObject infoObj;

    [SerializeField]
    private GameObject achievementObj;

	[SerializeField]
	private UISprite achievementIcon;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private Transform topAnchor;

	[SerializeField]
	private Vector3 hidePos = new Vector3(0, 700, 0);

	void OnEnable()
    {
        // Instance is set each time the object is enabled, so the most recently enabled banner
        // receives calls.
        Instance = this;
    }

    public void UnlockAchievement(Achievement ach)
    {		
        // Cancels a pending Hide so the new content gets its full display time.
        CancelInvoke ("Hide");

        errorObj.SetActive(false);
        infoObj.SetActive(false);
        achievementObj.SetActive(true);
        achievementIcon.atlas = ach.atlas;
        achievementIcon.spriteName = ach.spritename;
        title.text = ach.title;
        description.text = ach.description;
        // Achievements always auto-hide after 3 s.
        SetVisible(true);
    }

	public void Message(TopMsgType msgType, string _title, string _msg, string _replacement = "", bool hide = true)
	{
        if (msgType == TopMsgType.Error)
        {
            AudioController.Instance.ErrorMsg(true);
        }
		CancelInvoke ("Hide");
        achievementObj.SetActive(false);
        // Exactly one of info and error is shown, chosen by msgType; the achievement layout is
        // turned off.
        infoObj.SetActive(msgType.Equals(TopMsgType.Info));
        errorObj.SetActive(msgType.Equals(TopMsgType.Error));
        title.text = Custom.GetLocalizeStr(_title, string.Empty);        
        description.text = Custom.GetLocalizeStr(_msg, _replacement);
        SetVisible(hide);
    }

	void SetVisible(bool hide = true)
	{
        // Snapping to hidePos first makes every message slide in from the same place, even if the
        // banner is already shown.
        transform.localPosition = hidePos;
        gameObject.SetActive(true);   
        
		TweenPosition.Begin(gameObject, .3f, topAnchor.localPosition);

        TweenAlpha.Begin(gameObject, .2f, 1f, 0f);
        
		if (hide)
		{			
			// Passing hide false keeps the banner up until Hide or a click.
			Invoke("Hide", 3f);
		}
    }

	public void Hide()
	{
        // Slides back and fades out, but leaves the object active.
        TweenPosition.Begin(gameObject, .3f, hidePos);
		TweenAlpha.Begin(gameObject, .7f, 0f, 0f);
    }

	void OnClick()
	{
		Hide ();
	}

}
