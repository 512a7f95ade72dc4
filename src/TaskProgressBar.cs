/*
 * Progress bar that lengthens the base fill by deltaLength along its axis after each update.
 */
using UnityEngine;

public class TaskProgressBar : ProgressBar
{
    /// <summary>
    /// Added after the base sizing, in the bar's own units.
    /// </summary>
    public float deltaLength = 150f;

    public override void SetProgress(float percent)
    {
        base.SetProgress(percent);

        if (Horizontal)
        {
            progressRect.sizeDelta = new Vector2(progressRect.sizeDelta.x + deltaLength, progressRect.sizeDelta.y);
        }
        else if (Vertical)
        {
            progressRect.sizeDelta = new Vector2(progressRect.sizeDelta.x, progressRect.sizeDelta.y + deltaLength);
        }
    }
}
