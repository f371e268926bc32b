/*
 * Trigger volume that drives the player's IsGrounded flag: entering a collider on layer 12 sets it
 * true, and leaving one sets it false.
 */
using UnityEngine;

public class PlayerGroundChecker : MonoBehaviour {

	private PlayerController character;

	// Use this for initialization
	void Start () {
		character = MainConroller.Instance.player;
	}

    private void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.layer == 12)
        {
            character.IsGrounded = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            character.IsGrounded = false;
        }
    }
}
