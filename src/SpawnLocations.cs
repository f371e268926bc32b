/*
 * Maps layers to spawn areas and spawn keys. Each direct child of this object is a group whose
 * layer becomes the key and whose own children supply BoxCollider bounds, while Keys, set in the
 * inspector, lists spawn keys per layer mask. Both dictionaries are built on first access and then
 * cached, so later changes to children or Keys are not picked up.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class SpawnedLayers
{
    public LayerMask layer;
    public List<string> Keys;
}

public class SpawnLocations : MonoBehaviour {

    public SpawnedLayers[] Keys;

    private Dictionary<LayerMask, List<Bounds>> dictBounds;
    private Dictionary<LayerMask, List<string>> dictKeys;

    public Dictionary<LayerMask, List<Bounds>> DictBounds
    {
        get
        {
            if (dictBounds == null)
            {
                InitDictBounds();
            }

            return dictBounds;
        }
    }

    public Dictionary<LayerMask, List<string>> DictKeys
    {
        get
        {
            if (dictKeys == null)
            {
                InitDictKeys();
            }

            return dictKeys;
        }
    }

    private void InitDictKeys()
    {
        dictKeys = new Dictionary<LayerMask, List<string>>();
        foreach (SpawnedLayers SL in Keys)
        {
            List<string> lst = new List<string>();
            foreach (string s in SL.Keys)
            {
                lst.Add(s);
            }
            dictKeys.Add(SL.layer, lst);
        }
    }

    private void InitDictBounds()
    {
        dictBounds = new Dictionary<LayerMask, List<Bounds>>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform parent = transform.GetChild(i);
            List<Bounds> lst = new List<Bounds>();

            for (int j = 0; j < parent.childCount; j++)
            {
                // Every grandchild needs a BoxCollider; its world-space bounds are captured once.
                lst.Add(parent.GetChild(j).GetComponent<BoxCollider>().bounds);
            }

            // The group's layer number becomes a single-bit mask, e.g. layer 9 becomes 512; two
            // groups on the same layer make Add throw.
            dictBounds.Add(1 << parent.gameObject.layer, lst);
        }
    }

    public Vector3 GetRandomPosition(LayerMask layer)
    {
        // layer must equal a group's mask; one of its boxes is picked uniformly, then a point
        // uniformly inside that box.
        int idx_bounds = UnityEngine.Random.Range(0, DictBounds[layer].Count);
        Bounds bounds = DictBounds[layer][idx_bounds];

        return GetRandomPositionInBounds(bounds);
    }

    public Vector3 GetRandomPositionInBounds(Bounds bounds)
    {
        float rndX = UnityEngine.Random.Range(bounds.min.x, bounds.max.x);
        float rndY = UnityEngine.Random.Range(bounds.min.y, bounds.max.y);
        float rndZ = UnityEngine.Random.Range(bounds.min.z, bounds.max.z);

        return new Vector3(rndX, rndY, rndZ);
    }

    public bool ContainsLayer(int Layer)
    {
        bool value = false;
        foreach(SpawnedLayers SL in Keys)
        {
            // Only an entry whose mask is exactly that one layer matches, e.g. Layer 8 matches a
            // mask value of 256 but not a mask covering layers 8 and 9.
            if (1 << Layer == SL.layer.value)
            {
                value = true;
                break;
            }
        }
        return value;
    }

}
