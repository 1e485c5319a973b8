/*
 * Shows a single two-button dialog through the static Instance. Message fills the labels, hands
 * each button its callback and plays the scale and alpha tweens. A PopUpMsgButton click runs its
 * callback and then calls Close, which reverses both tweens and hides the background.
 */
using UnityEngine;

public class PopUpMsg : MonoBehaviour 
{   
    [SerializeField]
    GameObject bg;
    ScaleTweener m_ScaleTweener;
    AlphaTweener m_AlphaTweener;

    [SerializeField]
    UILabel title;
  
    [SerializeField]
    UILabel descrption;
  
    [SerializeField]
    PopUpMsgButton positiveButton;
  
    [SerializeField]
    PopUpMsgButton negativeButton;

    public static PopUpMsg Instance;

    /// <summary>
    /// Looked up among children on first use and cached afterwards.
    /// </summary>
    ScaleTweener scaleTweener => m_ScaleTweener != null ? m_ScaleTweener : m_ScaleTweener = GetComponentInChildren<ScaleTweener>();
    AlphaTweener alphaTweener => m_AlphaTweener != null ? m_AlphaTweener : m_AlphaTweener = GetComponentInChildren<AlphaTweener>();

    void Awake()
    {
        Instance = this;
        // Hides the background so the dialog starts out closed.
        bg.SetActive(false);
    }

    void OnEnable ()
    {
        bg.SetActive(false);
    }

    public void Message(string titleLocalize, string descriptionLocalize, System.Action positiveAction, System.Action negativeAction)
    {
        title.text = Custom.GetLocalizeStr(titleLocalize, string.Empty);
        descrption.text = Custom.GetLocalizeStr(descriptionLocalize, string.Empty);
        // Overwrites any callbacks left from an earlier message, so only the latest actions run.
        positiveButton.action = positiveAction;
        negativeButton.action = negativeAction;
        scaleTweener.Tween(false);
        alphaTweener.Tween();
        // The background is shown after the tweens start.
        bg.SetActive(true);        
    }

    public void Close()
    {
        scaleTweener.Reverse(-1f);
        alphaTweener.Reverse(-1f);
        bg.SetActive(false);
    }
}
