/*
 * Starts the game windowed at half the current screen resolution, e.g. 1920×1080 becomes 960×540;
 * integer division drops an odd pixel.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Resolution currentResolution = Screen.currentResolution;

        int width = currentResolution.width / 2;
        int height = currentResolution.height / 2;

        Screen.SetResolution(width, height, false);

        Screen.fullScreen = false;
        Screen.SetResolution(width, height, false);
        Screen.SetResolution(width, height, false);
    }
}
