/*
 * Sets a UI image's fill amount, clamping the input to 0–1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageFillAmount : MonoBehaviour
{
    public Image image;

    public void SetFillAmount(float value)
    {
        image.fillAmount = Mathf.Clamp01(value);
    }
}
