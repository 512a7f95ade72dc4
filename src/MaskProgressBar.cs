using UnityEngine;

/// <summary>
/// Bar drawn as a full-length fill behind a mask: the fill slides left out of the mask as the value
/// drops, so at 0.25 three quarters of it are hidden.
/// </summary>
public class MaskProgressBar : MonoBehaviour
{
    public RectTransform fillRect;
    public float length = 200f;

    /// <summary>
    /// value is clamped to 0..1.
    /// </summary>
    public void SetProgress(float value)
    {
        value = Mathf.Clamp01(value);
        fillRect.anchoredPosition = new Vector2((value - 1) * length, fillRect.anchoredPosition.y);
    }
}
