/*
 * Flags insideFloor while a layer-15 collider overlaps this trigger; any one such collider leaving
 * clears it.
 */
using UnityEngine;

public class CheckTeniaCollision : MonoBehaviour 
{
    public bool insideFloor;

	void OnTriggerEnter2D(Collider2D col) 
    {
        if (col.gameObject.layer == 15) {
		    insideFloor = true;
        }
	}

    void OnTriggerExit2D(Collider2D col) 
    {
        if (col.gameObject.layer == 15) {
		    insideFloor = false;
        }
	}
}
