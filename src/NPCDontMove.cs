/*
 * Pins the object to its Start position every frame while the player is at least
 * canMoveWhenPlayerCloserThan away, so it can only move once the player comes closer.
 */
using UnityEngine;

public class NPCDontMove : MonoBehaviour {

    Vector3 initialPosition;
    public float canMoveWhenPlayerCloserThan = 100f;

    void Start () {
	    initialPosition = gameObject.transform.position;

	}
	
	void Update () {
	    if (PlayerIsNear (canMoveWhenPlayerCloserThan) == false) {
	        gameObject.transform.position = initialPosition;
	    }
	}


    bool PlayerIsNear(float radius) {
        return Vector3.Distance(this.transform.position, PlayerController.Instance.gameObject.transform.position) < radius ? true : false;
    }
}
