/*
 * Component whose Start and Update are both empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LooseScrin : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
