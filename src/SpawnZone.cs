/*
 * Fills an area with pooled NPCs while the player is inside its trigger. Entering spawns
 * max_objects objects chosen at random from allowed_objects_keys, places each on the ground found
 * by a downward ray within spawn_radius, and records them; leaving returns every recorded object
 * to the pool. Only colliders carrying a PlayerController start or end this.
 */
using Opsive.ThirdPersonController;
using UnityEngine;
using System.Collections.Generic;

public class SpawnZone : MonoBehaviour
{

    public int max_objects;
    public float respawn_cd;

    public float activate_radius;
    public float spawn_radius;
    public LayerMask layer_mask;

    public string[] allowed_objects_keys;

    MonoPull pull;

    List<GameObject> objects_spawned;

    const float _aux_height = 100;

    void Start()
    {
        objects_spawned = new List<GameObject>();
        // The pool comes from MonoPull.Instance, which must exist by Start.
        pull = MonoPull.Instance; 
    }

    void OnTriggerEnter(Collider trigger)
    {
        if(trigger.GetComponent<PlayerController>() == null)
        {
            return;
        }
        for (int i = 0; i < max_objects; i++)
        {
            Spawn();
        }
    }

    void OnTriggerExit(Collider trigger)
    {
        if (trigger.GetComponent<PlayerController>() == null)
        {
            return;
        }
        Clear();
    }

    private void Spawn()
    {
        Vector3 point = GetRndSpawnPosition();
        GameObject o = pull.Pop(GetRndObject());
        // Each pooled object needs an NPCBehaviour, initialised before it is placed.
        o.GetComponent<NPCBehaviour>().Init();

        o.transform.position = point;
        objects_spawned.Add(o);
    }

    private void Clear()
    {
        for (int i = 0; i < objects_spawned.Count; i++)
        {
            pull.Return(objects_spawned[i]);
        }
        // The list is emptied after returning so a later exit cannot return the same objects
        // twice.
        objects_spawned.Clear();
    }

    private Vector3 GetRndSpawnPosition()
    { 
        var rnd = Random.insideUnitCircle * spawn_radius;
        // The ray starts 100 units above the zone's height at a random point within spawn_radius
        // and reaches 500 units down, so ground from 100 above to 400 below the zone can be hit.
        var p = new Vector3(rnd.x, _aux_height, rnd.y) + this.transform.position;
        
        RaycastHit hit;
        Ray ray_d = new Ray(p, -Vector3.up);
        Physics.Raycast(ray_d, out hit, 500.0f, layer_mask);

        return hit.point;
    }

    private string GetRndObject()
    {
        return allowed_objects_keys[Random.Range(0, allowed_objects_keys.Length)];
    }

    [ContextMenu("AttachToGround")]
    public void AttachToGround()
    {
        RaycastHit hit;
        Ray ray_d = new Ray(this.transform.position, -Vector3.up);
        Ray ray_u = new Ray(this.transform.position, Vector3.up);

        // Editor helper: snaps the zone to the first layer_mask surface below, or above if none
        // lies within 3000 units down.
        if (Physics.Raycast(ray_d, out hit, 3000.0f, layer_mask))
        {
            transform.position = hit.point;
        }
        else if(Physics.Raycast(ray_u, out hit, 3000.0f, layer_mask))
        {
            transform.position = hit.point;
        }
    }
}
