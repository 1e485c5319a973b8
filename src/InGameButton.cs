/*
 * A UI button that opens one object (panel) and closes another (self). It uses MenuTree
 * transitions when the object has a MenuTree; otherwise it uses a 0.2 s alpha tween or a plain
 * SetActive. With close set, the swap passes true to the MenuTree calls and runs inside a try
 * block that drops any exception. Otherwise the Pause operation raises OnGamePaused(true) and
 * opens the panel without closing self. Any other operation does the swap and passes false. A
 * PlayUISound, if attached, plays before anything else.
 */
using UnityEngine;

public class InGameButton : MonoBehaviour
{
    public enum Operation
    {
        Pause,
        Options,
        GameOver
    }

    /// <summary>
    /// Object hidden after the click; it may be null.
    /// </summary>
    [SerializeField]
    private GameObject self;
    /// <summary>
    /// Object shown by the click; it may be null.
    /// </summary>
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Operation operation;
    [SerializeField]
    private bool close;
    /// <summary>
    /// When true and self has no MenuTree, self fades out instead of being deactivated.
    /// </summary>
    [SerializeField]
    private bool fadeClose;
    /// <summary>
    /// When true and panel has no MenuTree, panel fades in instead of being activated.
    /// </summary>
    [SerializeField]
    private bool fadeOpen;

    private PlayUISound sound;

    private MenuTree selfTree;
    private MenuTree otherTree;

    #region Methods

    /// <summary>
    /// Both MenuTree references are cached once here, so a MenuTree added later is not seen.
    /// </summary>
    void Awake()
    {
        sound = GetComponent<PlayUISound>();
        if (self)
        {
            selfTree = self.GetComponent<MenuTree>();
        }
        if (panel)
        {
            otherTree = panel.GetComponent<MenuTree>();
        }
    }

    void OnClick()
    {
        if (sound)
        {
            sound.PlayIfCan();
        }
        if (close)
        {
            // If any step throws, the remaining steps are skipped and the click ends without an
            // error.
            try
            {
                if (otherTree != null)
                {
                    // A MenuTree on the panel takes priority over fadeOpen.
                    otherTree.Open(true);
                }
                else if (panel)
                {
                    if (fadeOpen)
                    {
                        TweenAlpha.Begin(panel, 0.2f, 1f, 0f);
                    }
                    else
                    {
                        panel.gameObject.SetActive(true);
                    }
                }
                if (self)
                {
                    if (selfTree != null)
                    {
                        selfTree.Close(true);
                    }
                    else
                    {
                        if (fadeClose)
                        {
                            TweenAlpha.Begin(self, 0.2f, 0f, 0f);
                        }
                        else
                        {
                            self.SetActive(false);
                        }
                    }
                }
            }
            catch
            {

            }
        }
        else
        {
            // Pausing never closes self and never fades the panel; it only notifies pause
            // listeners and opens the panel.
            if (operation == Operation.Pause)
            {
                if (Delegates.OnGamePaused != null)
                {
                    Delegates.OnGamePaused(true);
                }
                if (otherTree != null)
                {
                    otherTree.Open(true);
                }
                else if (panel)
                {
                    panel.SetActive(true);
                }
            }
            else
            {
                if (otherTree != null)
                {
                    // The open path outside close mode passes false to MenuTree, where the close
                    // path passes true.
                    otherTree.Open(false);
                }
                else if (panel)
                {
                    if (fadeOpen)
                    {
                        TweenAlpha.Begin(panel, 0.2f, 1f, 0f);
                    }
                    else
                    {
                        panel.gameObject.SetActive(true);
                    }
                }
                if (self)
                {
                    if (selfTree != null)
                    {
                        selfTree.Close(false);
                    }
                    else
                    {
                        if (fadeClose)
                        {
                            TweenAlpha.Begin(self, 0.2f, 0f, 0f);
                        }
                        else
                        {
                            self.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    #endregion
}
