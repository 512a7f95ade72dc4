/*
 * Shows a short tip that slides in and closes itself 1.2s after Show unless it is closed earlier.
 * On either path onCallBack runs once and is then cleared.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FreeToyEmptyTipsPanel : BasePanel
{
    public static FreeToyEmptyTipsPanel Instance;

    [Header("标题动效")]
    public Image bgImg;
    UITweenData bgImgData;
    public TextMeshProUGUI titleTxt;
    UITweenData titleTxtData;
    /// <summary>
    /// Set by the caller before showing; it is invoked on close and reset to null so it cannot fire
    /// twice.
    /// </summary>
    public Action onCallBack;

    public override void Init()
    {
        base.Init();
        Instance = this;
        bgImgData = new UITweenData(bgImg.transform);
        titleTxtData = new UITweenData(titleTxt.transform);

    }

    public override void Show()
    {
        base.Show(); 
        titleTxt.text = "真遗憾，继续加油吧！";
        ShowTween();
        Invoke("AutoClose", 1.2f);
    }

    void AutoClose()
    {
        // Calls the base close directly, so this path skips the override's CancelInvoke.
        base.OnCloseClick();
        if (onCallBack != null)
        {
            onCallBack();
            onCallBack = null;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }


    public override void OnCloseClick()
    {
        // Cancels the pending auto close so the base close and the callback check do not run again
        // later.
        CancelInvoke("AutoClose");
        base.OnCloseClick();
        if (onCallBack != null)
        {
            onCallBack();
            onCallBack = null;
        }
    }



    /// <summary>
    /// A 0.3s base delay is added to the caller's delay. The background then slides in from 1000
    /// units left while the title grows from zero scale.
    /// </summary>
    public void ShowTween(float delay = 0)
    {
        delay += 0.3f;
        bgImg.color = new Color(255, 255, 255, 0);
        bgImg.DOFade(1, 0.3f).SetDelay(delay);
        bgImgData.transform.localPosition = new Vector2(bgImgData.oriLocalPos.x - 1000, bgImgData.oriLocalPos.y);
        bgImgData.transform.DOLocalMoveX(bgImgData.oriLocalPos.x, 0.3f).SetDelay(delay).SetEase(Ease.InOutBack);
   

        titleTxtData.transform.localScale = Vector2.zero;
        titleTxtData.transform.DOScale(titleTxtData.oriLocalScale, 0.3f).SetDelay(delay).SetEase(Ease.InOutBack);


    }
}
