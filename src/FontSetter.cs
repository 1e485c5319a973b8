/*
 * Marked to run in edit mode, but its OnEnable handler is empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontSetter : MonoBehaviour
{
    [ExecuteInEditMode]
    void OnEnable()
    {
	}
}
