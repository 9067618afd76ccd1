using UnityEngine;

public class Rotator : MonoBehaviour {

    public float speed = 2.0f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Spins around the local Z axis at speed degrees per second.
        transform.Rotate(new Vector3(0, 0, 1.0f) * Time.deltaTime * speed);
	}
}
