/*
 * A MonoBehaviour with no members, so it adds nothing but its type to a GameObject.
 */
using UnityEngine;
#pragma warning disable 618

public class FBShareButton : MonoBehaviour
{
}
