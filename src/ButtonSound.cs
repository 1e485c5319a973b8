using UnityEngine;

/// <summary>
/// This script will add PlaySound component to all children UIButtons.
/// there is no extra PlaySound component is needed.
/// </summary>
public class ButtonSound : MonoBehaviour
{
    [SerializeField]
    private AudioClip clip;

    /// <summary>
    /// Runs in the editor whenever the component changes. It includes inactive children and
    /// overwrites every child button's clip with this one.
    /// </summary>
    private void OnValidate()
    {
        UIButton[] children = this.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton child in children)
        {
            var ps = NGUITools.AddMissingComponent<PlayUISound>(child.gameObject);
            ps.audioClip = this.clip;
        }
    }
}
