/*
 * Makes the body hop at random by applying an upward impulse of jumpForce on some frames.
 */
using UnityEngine;

public class NPCJump : MonoBehaviour
{
    public float jumpForce;
    private Rigidbody rb;
    private Vector3 jump;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        jump = new Vector3(0.0f, jumpForce, 0.0f);
    }

    void Update()
    {
        // Gives values from 0 to 99; only 51 to 99 pass, so about 49 percent of frames jump.
        int i = Random.Range(0, 100);

        if (i > 50)
        {
            Jump();
        }
    }

    public void Jump()
    {
        rb.AddForce(jump, ForceMode.Impulse);
    }
}
