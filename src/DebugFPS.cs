/*
 * Shows a smoothed frame time and frame rate, the quality option, screen resolution, window size
 * and graphics device on a UILabel, rebuilding the text every frame.
 */
using UnityEngine;

public class DebugFPS : MonoBehaviour
{
    private UILabel label;

    private void Awake()
    {
        this.label = GetComponent<UILabel>();
    }

    float deltaTime = 0.0f;

    void Update()
    {
        // Exponential moving average where each frame moves 10% toward the new delta, e.g. an
        // average of 0.020 and a frame of 0.030 gives 0.020 + 0.010 * 0.1 = 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps\nKALiTE: {2}\nEKRAN COZUNURLUK: {3}x{4}\nEKRAN BOYUT: {5}x{6})\nGRAFiK KARTI: {7}", 
            msec, fps, GameManager.Instance.options.resolution, Screen.currentResolution.width, Screen.currentResolution.height, Screen.width, Screen.height, SystemInfo.graphicsDeviceName);

        this.label.text = text;
    }
}
