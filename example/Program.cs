// The program's start: the engine stand-in's part for the first scene, the splash. It makes the
// splash's objects as the scene holds them, runs frames until "SelectionScreen" is loaded, and
// exits non-zero if it never gets there.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        var canvas = new GameObject("Canvas");
        var image = new GameObject("Splash");
        image.transform.SetParent(canvas.transform, false);
        Image splash = image.AddComponent<Image>();
        var analytics = new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();
        var manager = new GameObject("SplashManager");
        SplashManager splashManager = manager.AddComponent<SplashManager>();
        splashManager.splash = splash;
        splashManager.googleAnalytics = analytics;

        for (int frame = 1; frame <= 600; frame++)
        {
            Host.Frame(1f / 60f);
            if (frame % 20 == 0 && splash) Console.WriteLine("frame " + frame + ": splash alpha " + splash.color.a.ToString("0.00"));
            if (SceneManager.GetActiveScene().name == "SelectionScreen")
            {
                Console.WriteLine("frame " + frame + ": scene \"SelectionScreen\" loaded, LastScene = " + PlayerPrefs.GetString("LastScene"));
                return 0;
            }
        }
        Console.WriteLine("\"SelectionScreen\" was never loaded");
        return 1;
    }
}
