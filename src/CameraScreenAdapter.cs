/*
 * Sets the camera's vertical field of view once at start: 30 degrees, scaled up in proportion on
 * screens taller than 9:16.
 */
using UnityEngine;

public class CameraScreenAdapter : MonoBehaviour
{
    private void Start()
    {
        var screenRatio = (float)Screen.height / Screen.width;
        var originalRatio = 16f / 9f;
        var multiplier = screenRatio / originalRatio;
        // For example, a 1080x2400 screen gives (2400/1080) / (16/9) = 1.25, so the view is 37.5
        // degrees; landscape screens stay at 30.
        GetComponent<Camera>().fieldOfView = 30f * Mathf.Max(multiplier, 1f);
    }
}
