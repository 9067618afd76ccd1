/*
 * After a one-second pause, lowers the splash image's alpha by 0.01 each frame until it is no
 * longer positive. It then loads SelectionScreen, stores Splash as LastScene, and starts the
 * analytics session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashManager : MonoBehaviour
{

    public Image splash;
    public GoogleAnalyticsV4 googleAnalytics;
    Vector4 colorOriginal;
    Vector4 negro = new Vector4(0, 0, 0, 1);
    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        colorOriginal = splash.color;
        while (colorOriginal.w > 0)
        {
            // Starting from an alpha of 1, this takes about 100 frames, which is roughly 1.7
            // seconds at 60 fps.
            colorOriginal -= new Vector4(0, 0, 0, .01f);
            splash.color = colorOriginal;
            yield return new WaitForEndOfFrame();
        }
        SceneManager.LoadScene("SelectionScreen");
        PlayerPrefs.SetString("LastScene", "Splash");
        PlayerPrefs.Save();
        googleAnalytics.StartSession();
    }
    
}
