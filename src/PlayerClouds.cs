/*
 * Plays the cloud particles only while the player is above height 70 and stops them below it. Each
 * frame it also resets its rotation to the starting one, so the effect never turns with its
 * parent.
 */
using UnityEngine;

public class PlayerClouds : MonoBehaviour
{
    Quaternion initialQuaternion;
    ParticleSystem clouds;
    public int e { get; set; }

    void Start()
    {
        initialQuaternion = gameObject.transform.rotation;
        clouds = gameObject.GetComponent<ParticleSystem>();
        clouds.Stop();
    }

    void Update()
    {
        // At exactly 70 neither branch runs, so the current play state is kept.
        if (MainConroller.Instance.player.transform.position.y < 70 && clouds.isPlaying)
            clouds.Stop(true);
        else if (MainConroller.Instance.player.transform.position.y > 70 && clouds.isStopped) {

            clouds.startLifetime = clouds.startLifetime;
            clouds.Play(true);
        }

        gameObject.transform.rotation = initialQuaternion;
    }
}
