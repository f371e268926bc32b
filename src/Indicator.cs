/*
 * UI gauge whose image fill mirrors Value. Its animator's LOW flag follows Panic and is only sent
 * when the flag changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    public Image fill;
    public Animator anim;

    private float value;
    public float Value
    {
        get { return value; }
        set {
            fill.fillAmount = value;
            this.value = value;
        }
    }

    private bool panic = false;
    public bool Panic { get { return panic; } set { if (panic == value) return; anim.SetBool("LOW", value); panic = value; } }
}
