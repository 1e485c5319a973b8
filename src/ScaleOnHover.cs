/*
 * Scales the object up while the pointer hovers and back when it leaves, using a ScaleTweener that
 * is created if none exists.
 */
using UnityEngine;

public class ScaleOnHover : MonoBehaviour
{
    private ScaleTweener m_tweener;
    /// <summary>
    /// A created tweener targets 1.05 on x and y with z at 0 over 0.15 seconds; an existing tweener
    /// keeps its own settings.
    /// </summary>
    private ScaleTweener tweener
    {
        get
        {
            if (m_tweener == null)
            {
                m_tweener = GetComponent<ScaleTweener>();
                if (m_tweener == null)
                {
                    m_tweener = gameObject.AddComponent<ScaleTweener>();
                    m_tweener.to = new Vector3(1.05f, 1.05f, 0);
                    m_tweener.duration = 0.15f;
                }
            }
            return m_tweener;
        }
    }

    void OnHover(bool isHovered)
    {
        if (isHovered)
        {
            tweener.Tween(false);
        } else
        {
            tweener.Reverse(-1f);
        }
    }
}
