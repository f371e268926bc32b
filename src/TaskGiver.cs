/*
 * When the player enters this trigger, calls GMHZ_Show.Instance.ShowNow and opens the task giver
 * window.
 */
using UnityEngine;

public class TaskGiver : MonoBehaviour
{
    private void OnTriggerEnter(Collider trigger) {
		if (trigger.tag != "Player") return;

        GMHZ_Show.Instance.ShowNow();

        MainConroller.Instance.task_giver_windows.gameObject.SetActive(true);
    }

}
