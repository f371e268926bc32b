/*
 * While the state runs, animator playback speed tracks the Speed float parameter every frame;
 * exiting the state puts speed back to 1.
 */
using UnityEngine;


public class MotionSpeedSMB : StateMachineBehaviour {

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = animator.GetFloat("Speed");
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 1f;
    }
}
