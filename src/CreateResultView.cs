/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it adds no work to its GameObject.
 */
using UnityEngine;

public class CreateResultView : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
