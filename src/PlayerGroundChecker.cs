/*
 * Trigger volume that drives the player's IsGrounded flag: it is true while the volume touches at
 * least one collider on layer 12.
 */
using UnityEngine;

public class PlayerGroundChecker : MonoBehaviour {

	private PlayerController character;
	private int grounds;

	// Use this for initialization
	void Start () {
		character = MainConroller.Instance.player;
	}

    private void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.layer == 12)
        {
            character.IsGrounded = ++grounds > 0;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            character.IsGrounded = --grounds > 0;
        }
    }
}
