/*
 * Floating text popup taken from the pool under the Popup key. Show places and colours it, then a
 * coroutine raises and fades it each frame and returns it to the pool.
 */
using System.Collections;
using UnityEngine;

public class InGamePopup : MonoBehaviour
{
    public TextMesh text;
    public float TTL;
    public float speed;

    private Color color;
    private float special_ttl;

    public float fade_time = 1f;

    public void Show(Vector3 point, Color col, string val, float ttl = 0)
    {
        gameObject.SetActive(true);
        transform.position = point;
        text.color = col;
        text.text = val;
        color = col;

        // A ttl of 0 falls back to the default TTL.
        special_ttl = (ttl == 0) ? TTL : ttl;
        StartCoroutine("cr_Flash");

        text.GetComponent<Renderer>().sortingOrder = 10;
    }

    IEnumerator cr_Flash()
    {
        float t = 0;
        Color col = color;

        while (t < special_ttl)
        {
            yield return null;
            transform.LookAt(PlayerController.Instance.camera.transform);
            // Turns the LookAt yaw by a further 180 degrees.
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + 180, 0);
            t += Time.deltaTime;
            transform.Translate(0, speed * Time.deltaTime, 0);
            // Stays opaque until the last fade_time seconds, then fades linearly: ttl 3 and fade 1
            // give alpha 0.5 at t = 2.5.
            col.a = (t < special_ttl - fade_time) ? 1 : (special_ttl - t) / fade_time;
            text.color = col;
        }
        MonoPull.Instance.Return(gameObject, "Popup");
    }
}
