/*
 * Animates a finger guide that slides from startPoint by maxValue along one axis and fills
 * progressImage in step with its travel, while a coroutine cycles alpha across imageList. Show
 * builds a looping DOTween sequence and starts the coroutine. Hide stops both, so it expects Show
 * to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FingerProgress : MonoBehaviour
{
    private WaitForSeconds waitForSeconds;
    /// <summary>
    /// IEChangeAlpha indexes this list by image index, so imageList must not hold more than these
    /// three entries.
    /// </summary>
    private List<Color> colorList = new List<Color>() { Color.white, new Color(1, 1, 1, 0.6f), new Color(1, 1, 1, 0.25f) };
    private Color color;
    public List<Image> imageList = new List<Image>();
    public Image progressImage;
    public Transform fingerTran;
    public Vector3 startPoint;
    public int maxValue;
    private Vector3 endPoint;

    public FingerDirection direction;

    public void Show()
    {
        waitForSeconds = new WaitForSeconds(0.3f);
        StartCoroutine("IEChangeAlpha");
        startValue = GetStartValue();
        endPoint = GetEndPoint();
        sequence = DOTween.Sequence();
        // Runs at the start of every loop, resetting fill and position before the move.
        sequence.AppendCallback(InitData);
        sequence.AppendInterval(0.2f);
        sequence.Append(
            fingerTran.DOLocalMove(endPoint, 1f)
                .OnUpdate(OnUpdate)
        );
        sequence.AppendInterval(0.5f);
        // int.MaxValue loops make the sequence repeat until Hide kills it.
        sequence.SetLoops(int.MaxValue);
    }


    IEnumerator IEChangeAlpha()
    {
        while (true)
        {
            for (int i = 0; i < imageList.Count; i++)
            {
                imageList[i].color = colorList[i];
            }

            yield return waitForSeconds;
            // Rotating the first color to the end shifts each image's alpha one step every 0.3
            // seconds.
            color = colorList[0];
            colorList.RemoveAt(0);
            colorList.Add(color);
        }
    }

    private void InitData()
    {
        progressImage.fillAmount = 0;
        fingerTran.localPosition = startPoint;
    }

    float startValue;
    float curValue;

    private float GetStartValue()
    {
        return direction == FingerDirection.Horizontal ? startPoint.x : startPoint.y;
    }

    private Vector3 GetEndPoint()
    {
        return direction == FingerDirection.Horizontal
            ? startPoint + new Vector3(maxValue, 0, 0)
            : startPoint + new Vector3(0, maxValue, 0);
    }

    private float GetFingerValue()
    {
        return direction == FingerDirection.Horizontal ? fingerTran.localPosition.x : fingerTran.localPosition.y;
    }

    private void OnUpdate()
    {
        curValue = GetFingerValue();
        // Abs lets a negative maxValue move left or down: with start x 0, maxValue -200 and finger
        // at -50, fill is 0.25.
        progressImage.fillAmount = Mathf.Abs(curValue - startValue) / Mathf.Abs(maxValue);
    }

    public void Hide()
    {
        StopCoroutine("IEChangeAlpha");
        sequence.Kill();
    }

    Sequence sequence;
}

public enum FingerDirection
{
    Horizontal,
    Vertical
}
