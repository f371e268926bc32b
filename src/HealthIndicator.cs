/*
 * Shows a 0-to-1 value as the fill sprite's x scale, relative to the scale the fill had at Init,
 * on a bar that faces the camera. Coroutines fade both sprites in or out over anim_time. Init must
 * run before value is set, since it caches the fill transform.
 */
using System.Collections;
using UnityEngine;

public class HealthIndicator : MonoBehaviour
{
    public SpriteRenderer sr_fill;
    public SpriteRenderer sr_back;
    public float anim_time;

    private Transform fill_trans;
    private float base_x_scale;
    private float x_scale;
    private bool inited = false;

    public void Init()
    {
        if (inited) return;
        fill_trans = sr_fill.transform;
        base_x_scale = fill_trans.localScale.x;
        tmp_vect = fill_trans.localScale;
        x_scale = base_x_scale;
        inited = true;
    }

    /// <summary>
    /// The fraction is multiplied by the cached base scale: base 2 and value 0.5 give an x scale of
    /// 1. The y and z scales keep their Init values through tmp_vect.
    /// </summary>
    public float value { get { return x_scale / base_x_scale; } set { x_scale = base_x_scale * value; tmp_vect.x = x_scale; fill_trans.localScale = tmp_vect; } }

    public void Update()
    {
        transform.LookAt(PlayerController.Instance.camera.transform);
        // Keeps only the yaw, so the bar stays upright while facing the camera.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }
    public void Show()
    {
        StartCoroutine("cr_Show");
    }

    public void Hide()
    {
        StartCoroutine("cr_Hide");
    }

    Vector3 tmp_vect = Vector3.one;

    IEnumerator cr_Show()
    {
        Color col = Color.white;
        float time = 0;
        while (time < anim_time)
        {
            yield return null;
            time += Time.deltaTime;
            col.a = time / anim_time;
            sr_back.color = col;
            sr_fill.color = col;
        }
    }

    IEnumerator cr_Hide()
    {
        Color col = Color.white;
        float time = anim_time;
        while (time > 0)
        {
            yield return null;
            time -= Time.deltaTime;
            col.a = time / anim_time;
            sr_back.color = col;
            sr_fill.color = col;
        }
    }
}
