using UnityEngine;

/// <summary>
/// Bar whose fill rect is sized to the progress along one axis: at 0.5 a horizontal fill is half
/// of fullLength wide. The other side of the fill keeps its size.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public RectTransform progressRect;
    public float fullLength = 500f;

    [SerializeField]
    private bool horizontal = true;
    [SerializeField]
    private bool vertical = false;

    private float curProgress;

    public bool Horizontal
    {
        get { return horizontal; }
        set { horizontal = value; }
    }

    public bool Vertical
    {
        get { return vertical; }
        set { vertical = value; }
    }

    /// <summary>
    /// percent is clamped to 0..1.
    /// </summary>
    public virtual void SetProgress(float percent)
    {
        curProgress = Mathf.Clamp01(percent);
        if (horizontal)
        {
            progressRect.sizeDelta = new Vector2(fullLength * curProgress, progressRect.sizeDelta.y);
        }
        else if (vertical)
        {
            progressRect.sizeDelta = new Vector2(progressRect.sizeDelta.x, fullLength * curProgress);
        }
    }

    public float GetCurProgress()
    {
        return curProgress;
    }
}
