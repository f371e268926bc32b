/*
 * Makes an animal follow the player and then a mother object. Each physics step it turns toward
 * its current target on the yaw axis only and moves forward at move_speed. A once-per-second
 * coroutine compares the squared distance to the player against Sqr_Range: the animal idles when
 * close and takes the player's base speed when far. Touching a trigger tagged Mother switches the
 * target and stops those range updates. It also starts a coroutine that, once the animal is close
 * enough, completes the current mission through the task controller three seconds later.
 */
using System.Collections;
using UnityEngine;

public class FollwingAnimals : MonoBehaviour
{
    public float move_speed;
    public bool out_of_range_;
    public bool out_of_range
    {
        get { return out_of_range_; }
        set {
            out_of_range_ = value;
            anim.SetBool("Walk", out_of_range_);
        }
    }
    /// <summary>
    /// Squared distance, so 16 means a range of 4 units. It is compared against SqrMagnitude, which
    /// avoids a square root.
    /// </summary>
    public float Sqr_Range = 8 * 2;
    public float distance;
    public float rotation_speed = 2f;
    private Transform myTransform;
    public Transform MyTransform {
        get {
            if (myTransform == null) {
                myTransform = GetComponent <Transform>();
            }
            return myTransform;
        }
    }
    public Animator anim;
    public Transform target;
    Quaternion target_rotation;
    public bool TofindMother = false;

    // Start is called before the first frame update
    void Start()
    {
        target = MainConroller.Instance.player.transform;
        StartCoroutine(cr_CheckRange());
        move_speed = MainConroller.Instance.player.base_speed;
        MainConroller.Instance.radar.AddToRadar(MyTransform);
    }

    IEnumerator cr_CheckRange() {
        WaitForSeconds wfs = new WaitForSeconds(1f);
        while(true) {
            yield return wfs;
            if (!TofindMother) {
                // Reads the cached field directly. Start fills it through MyTransform before this
                // first runs, one second later. Example: a target 5 units away gives 25 > 16, so
                // the animal walks at the player's base speed.
                distance = Vector3.SqrMagnitude(target.position - myTransform.position);
                anim.SetBool("Idle", !(distance > Sqr_Range));
                if (distance > Sqr_Range) {
                    move_speed = MainConroller.Instance.player.base_speed;
                } else {
                    move_speed = 0;
                }
            }
        }
    }

    void FixedUpdate()
    {
        target_rotation = Quaternion.LookRotation(target.position - MyTransform.position);
        target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0);
        MyTransform.rotation = Quaternion.Slerp(MyTransform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
        MyTransform.rotation = Quaternion.Euler(0, MyTransform.eulerAngles.y, 0);
        MyTransform.Translate(0, 0, move_speed * Time.fixedDeltaTime);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.CompareTag("Mother")) {
            // Setting this makes cr_CheckRange skip its distance update, so the speed set below is
            // kept.
            TofindMother = true;
            target = coll.transform;
            move_speed = MainConroller.Instance.player.base_speed;
            StopCoroutine(cr_CheckRange());
            StartCoroutine(cr_Check());
        }
    }

    private void OnCollisionStay(Collision coll)
    {
        if (coll.gameObject.CompareTag("Player")) {
        }
    }

    IEnumerator cr_Check()
    {
        Debug.Log("Check");
        anim.SetBool("Walk", true);
        // Waits until inside a radius that grows with speed relative to turn rate. For example,
        // move_speed 6 and rotation_speed 2 give 3 squared plus 1, which is about 3.2 units.
        while (Vector3.SqrMagnitude(target.position - transform.position) > (move_speed / rotation_speed) * (move_speed / rotation_speed) + 1) {
            Debug.Log("Checking");
            yield return null;
        }
        yield return null;
        Invoke("inv_Complete", 3f);
    }

    void inv_Complete() {
        Debug.Log("inv_Complete");
        MainConroller.Instance.task_controller.CompleteMission();
    }
}
