/*
 * At start, disables the Vuforia AR behaviour, video background and initialization error handler
 * if they are on the main camera.
 */
using UnityEngine;

public class NoARPlease : MonoBehaviour {


	// Use this for initialization
	void Start ()
    {

        Camera cam = Camera.main;
        // With no main camera there is nothing to disable. Each component is checked separately
        // because any of them may be absent.
        if (cam)
        {
            if (cam.GetComponent<Vuforia.VuforiaBehaviour>() != null)
            {
                cam.GetComponent<Vuforia.VuforiaBehaviour>().enabled = false;
            }
            if (cam.GetComponent<Vuforia.VideoBackgroundBehaviour>() != null)
            {
                cam.GetComponent<Vuforia.VideoBackgroundBehaviour>().enabled = false;
            }
            if (cam.GetComponent<DefaultInitializationErrorHandler>() != null)
            {
                cam.GetComponent<DefaultInitializationErrorHandler>().enabled = false;
            }
        }
    }
}
