using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrenzyObject : MonoBehaviour
{
    public CatchFrenzyManager manager;
    public bool isPositive = true;
    public float speed = 3.0f;


    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Running as a coroutine still fires on the press. Points change before the object is
    /// destroyed; a prop from FallingPrefabs has no manager and is only destroyed.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        if(isPositive && manager != null) {
            manager.AddPoints();
        }else if(manager != null) {
            manager.SubtractPoints();
        }

        Destroy(this.gameObject);
        yield return null;
    }
    // Update is called once per frame
    void Update()
    {
        // Falls at speed units per second in world space, with no physics driving it.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - speed * Time.deltaTime, gameObject.transform.position.z);

        // Removed once below y = -10 so that missed objects do not pile up.
        if(gameObject.transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Lets the object pass through anything tagged "prop" from then on.
        if (collision.gameObject.tag == "prop")
        {
            Physics.IgnoreCollision(collision.collider, GetComponent<Collider>());
        }
    }
}
