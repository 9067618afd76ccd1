using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the main camera: captures the screen at the end of the frame, keeps it as the last
/// screenshot between scenes, then hands it to onComplete.
/// </summary>
public class Screenshot : MonoBehaviour
{
    public event System.Action<Texture2D> onComplete;

    public void TakeScreenshot()
    {
        StartCoroutine(Capture());
    }

    IEnumerator Capture()
    {
        // The frame must be finished before the screen can be read.
        yield return new WaitForEndOfFrame();
        Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
        KeepDataBetweenScenes.Instance.SetLastScreenshot(texture);
        if (onComplete != null)
        {
            onComplete(texture);
        }
    }
}
