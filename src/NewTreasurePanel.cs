/*
 * Panel that plays an entrance tween when shown and closes itself 1.2s later, invoking onCallBack
 * once on either the automatic or the manual close. Init captures the original transforms that
 * ShowTween animates back to, so it must run before Show. Hiding the panel may hand control to a
 * guide step.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewTreasurePanel : BasePanel
{
	public static NewTreasurePanel Instance;
	public GameObject boxImg;
	UITweenData boxImgData;
	public Image bgImg;
	UITweenData bgImgData;
	public TextMeshProUGUI titleTxt;
	UITweenData titleTxtData;
	public Action onCallBack;
	public override void Init()
	{
		base.Init();
		// Points at the most recently initialized panel.
		Instance = this;
		boxImgData = new UITweenData(boxImg.transform);
		bgImgData = new UITweenData(bgImg.transform);

		titleTxtData = new UITweenData(titleTxt.transform);
	}

	public override void Show()
	{
		base.Show();
		ShowTween();
		Invoke("AutoClose", 1.2f);
	}

	void AutoClose()
	  {
		base.OnCloseClick();
		// The callback is cleared after it runs, so it fires once per assignment.
		if(onCallBack!=null)
		  {
			onCallBack.Invoke();
			onCallBack = null;
		  }
	  }

	public override void Hide()
	{
		base.Hide();
		// The first-entry guide takes priority, and the raycaster is re-enabled before either
		// guide step shows.
		if (SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame)
		{
			UIManager.Instance.SetGraphicRaycasterState(true);
			MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.FirstEnterScorePanel);
		}
		else
		  if (SingletonBase<PlayerGuideData>.Instance.IsMainPageStart)
		  {
			UIManager.Instance.SetGraphicRaycasterState(true);
			MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.SecondEnterScorePanel);
		  }
	}

	public override void OnCloseClick()
  {
	  // Cancels the pending auto-close so a manual close is not followed by a second close.
	  CancelInvoke("AutoClose");
	  base.OnCloseClick();
	  if (onCallBack != null)
	    {
		 onCallBack.Invoke();
		 onCallBack = null;
	    }
  }

    public void ShowTween(float delay=0)
	  {
		boxImgData.transform.localPosition = new Vector2(boxImgData.oriLocalPos.x, boxImgData.oriLocalPos.y + 260);
		boxImgData.transform.DOLocalMoveY(boxImgData.oriLocalPos.y, 0.25f).SetEase(Ease.InOutBack).SetDelay(delay);
		
		var s = DOTween.Sequence();
		s.Append(boxImgData.transform.DOScale(new Vector2(boxImgData.oriLocalScale.x*1.15f, boxImgData.oriLocalScale.y*0.92f), 0.11f));
		s.Append(boxImgData.transform.DOScale(boxImgData.oriLocalScale, 0.09f));
		// With delay 0 the box lands at 0.25s and squashes from 0.17s to 0.37s, while the
		// background and title run from 0.3s to 0.6s, all inside the 1.2s auto-close.
		s.SetDelay(delay + 0.17f);
		delay = delay + 0.3f;

		bgImg.color = new Color(255, 255, 255, 0);
		bgImg.DOFade(1, 0.3f).SetDelay(delay);

		bgImgData.transform.localPosition = new Vector2(bgImgData.oriLocalPos.x-1000f, bgImgData.oriLocalPos.y);
		bgImgData.transform.DOLocalMoveX(bgImgData.oriLocalPos.x, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);

		titleTxtData.transform.localScale = Vector2.one*0.001f;
		titleTxtData.transform.DOScale(titleTxtData.oriLocalScale,0.3f).SetEase(Ease.InOutBack).SetDelay(delay);
	  }
}
