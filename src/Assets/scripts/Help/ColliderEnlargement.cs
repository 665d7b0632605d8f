/*
 * Grows the box collider's x and y on each physics step until it hits a step limit or a collider
 * tagged Clicker enters the trigger.
 */
using UnityEngine;

public class ColliderEnlargement : MonoBehaviour {
    BoxCollider boxCollider;
    Vector3 startSize;

    bool noCollision;

    int counter;

    bool isFirstTimePlaying;
    // Use this for initialization
    void Start () {
        boxCollider = GetComponent<BoxCollider>();
        startSize = boxCollider.size;
        noCollision = true;

    }
	
	// Update is called once per frame
	void FixedUpdate () {
		if(counter<28)
        {
            if(noCollision)
            {
                counter++;
                // Each step adds 8.5% of the start size, so 28 steps end at 3.38 times the start
                // size in x and y.
                boxCollider.size += new Vector3(startSize.x * 0.085f, startSize.y * 0.085f, 0.0f);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Clicker" && noCollision)
        {
            noCollision = false;
        }
    }
}
