/*
 * Places a sphere trigger and a guide arrow for one mission, chosen by index from the parallel
 * arrays positions, radiuses and special_names. SetMission reads the entries at that index.
 * Entering the trigger sets correct_zone and raises OnZoneReached, leaving clears it, and Update
 * keeps the arrow turned toward the trigger.
 */
using System;
using UnityEngine;

public class TaskAuxScript : MonoBehaviour {
    public Transform arrow;
    public bool correct_zone;

    public Transform[] positions;
    public float[] radiuses;
    public string[] special_names;

    int ID;

    public event Action OnZoneReached;

    Vector3 tmpVect3 = new Vector3();

    public void SetMission(int id) {
        ID = id;
        // A radius of 0 means no zone: the trigger is disabled and correct_zone starts true, so
        // zone checks pass.
        if (radiuses[id] == 0) {
            GetComponent<SphereCollider>().enabled = false;
            correct_zone = true;
            arrow.gameObject.SetActive(false);
        }
        else {
            GetComponent<SphereCollider>().enabled = true;
            transform.position = positions[id].position;
            GetComponent<SphereCollider>().radius = radiuses[id];
            correct_zone = false;
            arrow.gameObject.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag != "Player") return;
        correct_zone = true;
        if (OnZoneReached != null) {
            OnZoneReached();
        }
    }
    void OnTriggerExit(Collider col) {
        if (col.tag != "Player") return;
        correct_zone = false;
    }

    void Update() {
        // Uses the ID stored by SetMission; missions without a zone leave the arrow alone.
        if (radiuses[ID] == 0) return;

        arrow.LookAt(transform);
        tmpVect3 = arrow.eulerAngles;
        // After the arrow faces the trigger, its pitch is fixed at 60 degrees.
        tmpVect3.x = 60;
        arrow.eulerAngles = tmpVect3;
    }

    /// <summary>
    /// Logs the mission's values and moves the trigger as SetMission does, but without the radius
    /// check, the arrow toggle or an ID update.
    /// </summary>
    public void DebugActivateTask(int id) {
        print($"ID: {id}, Position: {(radiuses[id] == 0 ? "-" : positions[id].position.ToString())}," +
            $" Radius: {(radiuses[id] == 0 ? "-" : radiuses[id].ToString())}," +
            $" Special: {special_names[id]}");
        GetComponent<SphereCollider>().enabled = true;
        transform.position = positions[id].position;
        GetComponent<SphereCollider>().radius = radiuses[id];
        correct_zone = false;
    }
}
