using UnityEngine;

/// <summary>
/// The life bar: the fill's width shows the value, 0..1.
/// </summary>
public class BSlider : MonoBehaviour
{
    public Transform fill;
    public float value = 1;

    public void SetValue(float v)
    {
        value = Mathf.Clamp01(v);
        Vector3 scale = fill.localScale;
        scale.x = value;
        fill.localScale = scale;
    }
}
