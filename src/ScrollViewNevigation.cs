using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a vertical scroll view (on the same object) to one of its content's children.
/// </summary>
public class ScrollViewNevigation : MonoBehaviour
{
    public float duration = 0.3f;

    /// <summary>
    /// The first child is at the top (normalized position 1) and the last at the bottom (0); the
    /// ones between are spread evenly.
    /// </summary>
    public void Nevigate(RectTransform rt)
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        Transform content = rt.parent;
        int index = 0;
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i) == rt)
            {
                index = i;
            }
        }
        float target = content.childCount > 1 ? 1 - (float)index / (content.childCount - 1) : 1;
        DOTween.To(() => scrollRect.verticalNormalizedPosition, x => scrollRect.verticalNormalizedPosition = x, target, duration);
    }
}
