/*
 * Captures the screen to a PNG whose name carries the current UTC file time.
 */
using UnityEngine;

public class ScreenshotHelper : MonoBehaviour
{
    public void TakeAndSaveScreenshot()
    {

        ScreenCapture.CaptureScreenshot("screenshot" + System.DateTime.UtcNow.ToFileTimeUtc().ToString() + ".png");
    }
}
