/*
 * At start, links this object to game controllers: eating its Food notifies the task controller
 * and destroys the object, and its NPCBehaviour is initialised and its death reported to the bot
 * controller.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Wrappers;

public class QuestItem : MonoBehaviour {

    // Use this for initialization
	void Start () {

        Food f = GetComponent<Food>();
        if (f != null)
        {
            f.OnEat += (obj) => {
                MainConroller.Instance.task_controller.ItemEated(f);
                Destroy(this.gameObject);
            };
        }

        NPCBehaviour n = GetComponent<NPCBehaviour>();
        if(n != null)
        {
            n.Init();
            n.OnDeath += (npc) => { BotController.Instance.OnNPCDie(n); };
        }
    }
}
