/*
 * Every frame, spawns one randomly chosen prefab from positiveObjects as a child of this object.
 * Each spawn is put on layer 5, tagged "prop", placed at local depth 4, and given a FrenzyObject
 * whose speed is set to 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingPrefabs : MonoBehaviour {

    public GameObject[] positiveObjects;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A new coroutine starts on every frame, so the spawn rate follows the frame rate: at 60
        // fps that is 60 objects per second.
        StartCoroutine(SpawnObject());
    }

    IEnumerator SpawnObject()
    {
        // The integer overload of Random.Range excludes its upper bound, so idx runs from 0 to
        // Length - 1.
        int idx = Random.Range(0, positiveObjects.Length);
        GameObject g = Instantiate(positiveObjects[idx], new Vector3(Random.Range(-0.5f,0.5f), Random.Range(-0.5f, 0.5f),4.0f), Quaternion.identity, gameObject.transform);
        g.layer = 5;
        g.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        g.tag = "prop";
        Vector3 p = g.transform.position;
        // Copies the world x and y into the local position and forces local z to 4, replacing the
        // world position given to Instantiate.
        g.transform.localPosition = new Vector3(p.x, p.y, 4);
        g.AddComponent<FrenzyObject>();
        g.gameObject.GetComponent<FrenzyObject>().speed = 3;
        // All the work happens before this yield. The coroutine then ends after one frame.
        yield return 0;
    }
}
