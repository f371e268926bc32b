using UnityEngine;

public class HeightSlider : MonoBehaviour
{
    public float Value;
}
