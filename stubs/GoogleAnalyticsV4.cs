// Stand-in for Google's analytics plugin for Unity: it logs what it is given and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() { Debug.Log("Analytics: session started"); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
