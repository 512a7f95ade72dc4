/*
 * Plays a treasure box's entrance: the box image jumps, squashes and settles, the bottom elements
 * stretch in, and the buttons bounce up before starting their TweenBoxItem loops. Original
 * transforms are captured on the first Play and restored at the start of every call, so Play can
 * restart the whole sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BoxAnim : MonoBehaviour
  {
	public Image boxImg;
	/// <summary>
	/// Null until the first Play; the same null check also gates capturing the bottom and button
	/// originals.
	/// </summary>
	private UITweenData boxImgData;
	public List<CanvasGroup> btnList = new List<CanvasGroup>();
	/// <summary>
	/// Holds one entry per btnList item in the same order, since Play indexes both lists with the
	/// same i.
	/// </summary>
	public List<UITweenData> btnDatas = new List<UITweenData>();

	public List<GameObject> effs = new List<GameObject>();
	public List<CanvasGroup> bottomGos = new List<CanvasGroup>();

	public List<UITweenData> bottomGosDatas = new List<UITweenData>();

	private void Awake()
	  {
	  }

	public void Play(TreasureDataInfo info)
	  {
		if (boxImgData == null)
		  {
			boxImgData = new UITweenData(boxImg.transform);
			for (int i = 0; i < bottomGos.Count; i++)
			  {
				bottomGosDatas.Add(new UITweenData(bottomGos[i].transform));
			  }

			for (int i = 0; i < btnList.Count; i++)
			  {
				btnDatas.Add(new UITweenData(btnList[i].transform));
			  }
		  }

		var time = 0f;
		for (int i = 0; i < btnList.Count; i++)
		  {
			btnList[i].alpha = 0;
			btnList[i].gameObject.GetComponent<TweenBoxItem>().Stop();
		  }

		for (int i = 0; i < effs.Count; i++)
		  {
			effs[i].gameObject.SetActive(false);
		  }

		for (int i = 0; i < bottomGos.Count; i++)
		  {
			bottomGos[i].alpha = 0;
		  }

		boxImg.transform.localPosition = new Vector2(boxImgData.oriLocalPos.x, boxImgData.oriLocalPos.y);
		boxImg.transform.localScale = new Vector2(boxImgData.oriLocalScale.x, boxImgData.oriLocalScale.y);
		// Alpha starts at zero so the 0.16s fade runs from invisible.
		boxImg.GetComponent<Image>().color = new Color(255, 255, 255, 0);
		boxImg.GetComponent<Image>().DOFade(1, 0.16f).SetEase(Ease.OutSine);
		var s = DOTween.Sequence();
		// The jump, squash, restore and 0.5s wait end at 0.4+0.26+0.17+0.5 = 1.33s, and only then
		// does itemId 1 turn its effects on.
		s.Join(boxImg.transform.DOLocalJump(boxImgData.oriLocalPos, 135f, 1, 0.4f).SetEase(Ease.OutCirc));
		s.Append(boxImg.transform.DOScale(new Vector2(boxImgData.oriLocalScale.x * 1.06f, boxImgData.oriLocalScale.y * 0.58f), 0.26f).SetEase(Ease.InOutQuart));
		s.Append(boxImg.transform.DOScale(boxImgData.oriLocalScale, 0.17f).SetEase(Ease.InOutQuart));
		s.AppendInterval(0.5f);
		s.OnComplete(() =>
		{
		  if (info.itemId == 1)
		    {
			  for (int i = 0; i < effs.Count; i++)
				{
				  if (!effs[i].gameObject.activeSelf)
					{
					  effs[i].gameObject.SetActive(true);
					}
				}
		    }
		});

		// Bottom elements begin at 0.8s from a 0.08 by 0.2 scale; height returns in 0.1s and width
		// in 0.23s with an overshoot.
		time += 0.8f;
		for (int i = 0; i < bottomGosDatas.Count; i++)
		  {
			bottomGos[i].alpha = 0;
			bottomGos[i].DOFade(1, 0.2f).SetDelay(time);
			bottomGosDatas[i].transform.localScale = new Vector2(0.08f, 0.2f);
			bottomGosDatas[i].transform.DOScaleY(bottomGosDatas[i].oriLocalScale.y, 0.1f).SetDelay(time).SetEase(Ease.InOutCubic);
			bottomGosDatas[i].transform.DOScaleX(bottomGosDatas[i].oriLocalScale.x, 0.23f).SetDelay(time).SetEase(Ease.OutBack);
		  }

		time += 0.3f;
		for (int i = 0; i < btnList.Count; i++)
		  {
			// Copied to a local so each completion callback plays its own button rather than
			// reading the shared loop index.
			var btn = btnList[i];
			btnDatas[i].transform.localPosition = new Vector2(btnDatas[i].oriLocalPos.x, btnDatas[i].oriLocalPos.y - 35f);
			var seq = DOTween.Sequence();
			seq.Append(btnDatas[i].transform.DOLocalMoveY(btnDatas[i].oriLocalPos.y + 45f, 0.15f).SetEase(Ease.InQuad));
			seq.Append(btnDatas[i].transform.DOLocalMoveY(btnDatas[i].oriLocalPos.y, 0.1f).SetEase(Ease.InQuad));
			seq.SetDelay(time);
			seq.OnComplete(() =>
			{
			  btn.gameObject.GetComponent<TweenBoxItem>().Play();
			});
			btnList[i].DOFade(1, 0.3f).SetDelay(time);
		  }
	  }
  }
