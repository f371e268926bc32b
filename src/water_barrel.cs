/*
 * Takes a water source out of play after use. Use hides the mesh, turns off the collider and
 * removes the "water" tag, then restores all three after `time` seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class water_barrel : MonoBehaviour
{
    public bool global_water;
    public int time = 30;
    public bool enable = true;

    public void Use()
    {
        enable = false;
        StartCoroutine("wait");
    }

    IEnumerator wait()
    {
        MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
        Collider col = gameObject.GetComponent<Collider>();
        mesh.enabled = false;
        col.enabled = false;
        // Untagged, it no longer counts as water while hidden.
        tag = "Untagged";
        yield return new WaitForSeconds(time);
        mesh.enabled = true;
        col.enabled = true;
        tag = "water";
    }
}
