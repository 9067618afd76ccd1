/*
 * Puffs a short smoke cloud. Launch resets the scale and position above the parent, gives the
 * object a random name, and records the base scale. Update then raises, spins and grows the cloud,
 * and destroys it after half a second.
 */
using UnityEngine;

public class Smoke : MonoBehaviour {

    float elapsed = 0.0f;
    Vector3 scale;
    // Use this for initialization
    public void Launch () {
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        transform.localPosition = new Vector3(0.0f, 0.02f, 0.0f);
        transform.name = "CLOUD" + (Random.value * 1000).ToString();
        scale = transform.localScale;
    }
	
	// Update is called once per frame
	void Update () {
        elapsed += Time.deltaTime;
        const float speed = 0.45f;
        transform.Translate(Vector3.up * speed * Time.deltaTime);
        transform.Rotate(Vector3.up, speed * 10 * Time.deltaTime);
        // Growth is linear in elapsed time. At 0.5 s the scale is 1 + 30 × 0.5 = 16 times the
        // base, just before the object is destroyed.
        transform.localScale = scale + scale * elapsed * 30;
        if (elapsed >= 0.5f) Destroy(gameObject);
    }
}
