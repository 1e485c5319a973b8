/*
 * On hover or click, points one direction of the sibling UIKeyNavigation at the first active
 * object in a list, so key navigation lands only on visible targets. The lazy nav property finds
 * that component, Detect picks the target, and SetObj writes it into the configured direction and,
 * when onClick is set, into the click target as well.
 */
using UnityEngine;

public class DetectHoverObj : MonoBehaviour
{
    [SerializeField]
    private Direction direction;

    [SerializeField]
    private bool onClick;

    [SerializeField]
    private GameObject[] objs;

    private UIKeyNavigation m_nav;
    /// <summary>
    /// Cached lookup; if no UIKeyNavigation exists the field stays null and the lookup is repeated
    /// on every call.
    /// </summary>
    private UIKeyNavigation nav
    {
        get
        {
            if (m_nav == null)
            {
                m_nav = GetComponent<UIKeyNavigation>();
            }
            return m_nav;
        }
    }

    void OnHover()
    {
        Detect();
    }

    void OnClick()
    {
        Detect();
    }

    void Detect()
    {
        if (nav != null && objs != null)
        {
            foreach (GameObject obj in objs)
            {
                // The order of objs sets priority because the first active entry wins; if none is
                // active, navigation keeps its previous targets.
                if (obj.activeInHierarchy)
                {
                    SetObj(obj);
                    break;
                }
            }
        }
    }

    void SetObj(GameObject obj)
    {
        switch (direction)
        {
            case Direction.Left:
                nav.onLeft = obj;
                break;
            case Direction.Right:
                nav.onRight = obj;
                break;
            case Direction.Down:
                nav.onDown = obj;
                break;
            case Direction.Up:
                nav.onUp = obj;
                break;
        }

        if (onClick)
        {
            nav.onClick = obj;
        }
    }

    private enum Direction
    {
        Left, Right, Down, Up
    }
}
