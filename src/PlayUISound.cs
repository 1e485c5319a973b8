/*
 * Plays a UI sound through NGUITools when the selected UIPlaySound trigger fires on this object.
 * Each event handler checks canPlay, which blocks playback while this component or its UIButton is
 * disabled and otherwise follows the game's UI sound option unless neverSilent is set. PlayIfCan
 * lets other code play the same clip with the same volume, pitch and checks.
 */
using UnityEngine;

/// <summary>
/// Attach this script to your UI element, specifying the audio clip to play on the "On Click" event.
/// </summary>
public class PlayUISound : MonoBehaviour
{
    [SerializeField]
    private bool neverSilent;

    public AudioClip audioClip;
    public UIPlaySound.Trigger trigger = UIPlaySound.Trigger.OnClick;
    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(0f, 2f)]
    public float pitch = 1f;

    private UIButton btn;

    void Awake() { btn = GetComponent<UIButton>(); }

    bool canPlay
    {
        get
        {
            if (!enabled) return false;
            if (btn != null && !btn.isEnabled) return false;

            if (neverSilent)
            {
                return true;
            }

            // With no GameManager instance the option is not consulted and the sound plays.
            if (GameManager.Instance != null && !GameManager.Instance.options.uiSound)
            {
                return false;
            }

            return true;
        }
    }

    void OnEnable() { if (canPlay && trigger == UIPlaySound.Trigger.OnEnable) NGUITools.PlaySound(audioClip, volume, pitch); }
    void OnDisable() { if (canPlay && trigger == UIPlaySound.Trigger.OnDisable) NGUITools.PlaySound(audioClip, volume, pitch); }
    bool mIsOver = false;

    /// <summary>
    /// For the OnMouseOver trigger, mIsOver filters repeated hover events so the sound plays once
    /// per entry.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (trigger == UIPlaySound.Trigger.OnMouseOver)
        {
            if (mIsOver == isOver) return;
            mIsOver = isOver;
        }

        if (canPlay && (
            (isOver && trigger == UIPlaySound.Trigger.OnMouseOver) ||
            (!isOver && trigger == UIPlaySound.Trigger.OnMouseOut))) NGUITools.PlaySound(audioClip, volume, pitch);
    }

    /// <summary>
    /// For OnPress, mIsOver is reused to ignore a repeated press state; other triggers skip this
    /// filter.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (trigger == UIPlaySound.Trigger.OnPress)
        {
            if (mIsOver == isPressed) return;
            mIsOver = isPressed;
        }

        if (canPlay && ((isPressed && trigger == UIPlaySound.Trigger.OnPress) ||
            (!isPressed && trigger == UIPlaySound.Trigger.OnRelease)))
            NGUITools.PlaySound(audioClip, volume, pitch);
    }

    void OnClick() { if (canPlay && (trigger == UIPlaySound.Trigger.OnClick)) NGUITools.PlaySound(audioClip, volume, pitch); }

    /// <summary>
    /// Selection counts as hover only under the controller scheme, while deselection always
    /// forwards as hover-out; this path sounds only for the OnMouseOver or OnMouseOut triggers.
    /// </summary>
    void OnSelect(bool isSelected)
    {
        if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
            OnHover(isSelected);
    }

    public void PlayIfCan()
    {
        if (canPlay)
        {
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }
}
