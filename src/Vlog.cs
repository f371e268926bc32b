/*
 * Moves this object to sibling index 0 or 5 among its parent's children.
 */
using UnityEngine;

public class Vlog : MonoBehaviour
{
    public void UpGameObject()
    {
        gameObject.transform.SetSiblingIndex(0);
    }
    public void DownGameObject()
    {
        gameObject.transform.SetSiblingIndex(5);
    }
}
