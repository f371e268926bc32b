/*
 * Keeps a bot dormant until the player first comes within range, then wires up its Food and
 * NPCBehaviour components. Eating the bot reports it to the task controller and destroys it, and a
 * death is passed to BotController.
 */
using UnityEngine;

public class ConfineBot : MonoBehaviour {
    bool init;
    public float canMoveWhenPlayerCloserThan = 100f;

    void Update() {
        // The init flag limits InitBot to one run, so the event handlers are never subscribed
        // twice.
        if (PlayerIsNear && !init) {
            InitBot();
        }
    }

    bool PlayerIsNear {
        get {
            return Vector3.Distance(this.transform.position, PlayerController.Instance.transform.position) < canMoveWhenPlayerCloserThan;
        }
    }

    void InitBot() {
        Food food = gameObject.GetComponent <Food>();
        if (food != null) {
            food.OnEat += delegate (Food obj) {
                MainConroller.Instance.task_controller.ItemEated(food);
                Destroy(gameObject);
            };
        }

        NPCBehaviour npc = gameObject.GetComponent<NPCBehaviour>();
        if (npc != null) {
            npc.Init();

            npc.OnDeath += delegate (NPCBehaviour obj) {
                BotController.Instance.OnNPCDie(npc);
            };

        }
        


        init = true;
    }



}
