/*
 * Two-prize version of the cash reward popup. InitData shows both prize icons, picks the plain,
 * double or triple claim button from times and stores the callback. Show then plays the entry
 * animation and starts the looping light chase that Hide kills. Claims report true or the ad
 * result to the callback, and closing reports false. Init must run first, since it captures the
 * original scales that Show animates back to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CashReward2Panel : BasePanel
{
    /// <summary>
    /// Points at whichever instance ran Init last.
    /// </summary>
    public static CashReward2Panel Instance;
    public List<GameObject> lights;

    public GameObject titleGo;
    private UITweenData titleGoData;
    public GameObject contentGo;
    private UITweenData contentGoData;
    public GameObject goBtn;
    private UITweenData goBtnData;

    public Image rewardIcon1;
    public Image rewardIcon2;
    public GameObject btn1;
    public GameObject btn2;
    public GameObject btn3;
    public Image adTipsImg;
    public Image drawTipsImg;

    private Action<bool> callBack;//领取回调
    private int times;

    public override void Init()
    {
        base.Init();
        Instance = this;

        contentGoData = new UITweenData(contentGo.transform);
        goBtnData = new UITweenData(goBtn.transform);
        titleGoData = new UITweenData(titleGo.transform);
    }

    public void InitData(string iconName1, string iconName2, int times, Action<bool> callBack)
    {
        this.times = times;
        this.callBack = callBack;
        rewardIcon1.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName1);
        rewardIcon1.SetNativeSize();
        rewardIcon2.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName2);
        rewardIcon2.SetNativeSize();

        // Times 1 shows the plain button and the draw tip; 2 or 3 shows its ad button and the ad
        // tip; any other value shows no button.
        btn1.SetActive(times == 1);
        btn2.SetActive(times == 2);
        btn3.SetActive(times == 3);

        adTipsImg.gameObject.SetActive(!(times == 1));
        drawTipsImg.gameObject.SetActive((times == 1));

        if (times != 1)
        {
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Show, "state", "show");
        }
    }

    public void OnGet()
    {
        // The base close is called directly, so the override's false callback does not also fire.
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack(true);
        }
        CashTurnTablePanel.Instance.Refresh();
    }

    public void OnTwoTimeGet()
    {
        // Checked before closing, so a repeat tap while the ad is pending does nothing at all; the
        // flag clears only in the ad callback.
        if (isClick) return;
        isClick = true;
        base.OnCloseClick();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Click,"state","click");
        AdManager.Instance.ShowAD(ADSpot.VideoCashLotteryDouble, (result) =>
        {
            isClick = false;
            if (callBack != null)
            {
                callBack(result);
            }
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Finish,"state","finish");
            // Refreshes the turntable once the ad returns, after the callback has run.
            CashTurnTablePanel.Instance.Refresh();
        });
    }

    bool isClick = false;
    private bool isClick2 = false;

    public void OnThreeTimeGet()
    {
        // Separate flag from the double offer.
        if (isClick2) return;
        isClick2 = true;
        base.OnCloseClick();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Click,"state","click");
        AdManager.Instance.ShowAD(ADSpot.VideoCashLotteryTriple, (result) =>
        {
            isClick2 = false;
            if (callBack != null)
            {
                callBack(result);
            }
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Finish,"state","finish");
            CashTurnTablePanel.Instance.Refresh();
        });
    }

    public override void Hide()
    {
        // The chase loops stop with the panel; Show starts them again.
        DOTween.Kill("getrollchangepanel_lightSeq1");
        DOTween.Kill("getrollchangepanel_lightSeq2");
        DOTween.Kill("getrollchangepanel_lightSeq3");
        base.Hide();
        CashTurnTablePanel.Instance.Refresh();
    }

    public override void Show()
    {
        base.Show();
        // Lights start hidden with all children off until ShowLight pops them in after the title.
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].gameObject.SetActive(false);
            lights[i].transform.GetChild(0).gameObject.SetActive(false);
            lights[i].transform.GetChild(1).gameObject.SetActive(false);
            lights[i].transform.GetChild(2).gameObject.SetActive(false);
        }
        
        float delay = 0;
        // The content starts at a fixed 1.2 by 0.65, holds still for 0.145s, then bounces back to
        // its Init-time scale over about 0.845s in all.
        contentGoData.transform.localScale = new Vector2(1.2f, 0.65f);
        Vector2 v1 = new Vector2(contentGoData.GetOriScale().x * 0.9f, contentGoData.GetOriScale().y * 1.15f);
        Vector2 v2 = new Vector2(contentGoData.GetOriScale().x * 1.1f, contentGoData.GetOriScale().y * 0.92f);
        Vector2 v3 = new Vector2(contentGoData.GetOriScale().x * 0.96f, contentGoData.GetOriScale().y * 1.08f);
        DOTween.Sequence()
            .AppendInterval(0.145f)
            .Append(contentGoData.transform.DOScale(v1, 0.17f))
            .Append(contentGoData.transform.DOScale(v2, 0.18f).SetEase(Ease.InOutSine))
            .Append(contentGoData.transform.DOScale(v3, 0.16f))
            .Append(contentGoData.transform.DOScale(contentGoData.GetOriScale(), 0.19f).SetEase(Ease.InOutSine));
        delay += 0.35f;
        titleGoData.transform.localScale = Vector2.zero;
        // The title begins at 0.35s, and its completion at about 0.73s triggers the light pop-in.
        titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(() =>
        {
            StartCoroutine(ShowLight());
        });

        delay += 0.15f;
        // Only the button InitData activated fades in, starting at 0.5s.
        if (btn1.activeInHierarchy)
        {
            btn1.GetComponent<CanvasGroup>().alpha = 0;
            btn1.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetDelay(delay);
        }
        else if (btn2.activeInHierarchy)
        {
            btn2.GetComponent<CanvasGroup>().alpha = 0;
            btn2.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetDelay(delay);
        }
        else if (btn3.activeInHierarchy)
        {
            btn3.GetComponent<CanvasGroup>().alpha = 0;
            btn3.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetDelay(delay);
        }

        delay += 0.25f;
        // Kill by id so a second Show does not run two copies; the ids are shared with
        // CashReward1Panel, so Show or Hide on either panel stops both sets.
        DOTween.Kill("getrollchangepanel_lightSeq1");
        DOTween.Kill("getrollchangepanel_lightSeq2");
        DOTween.Kill("getrollchangepanel_lightSeq3");
        // Offsets 2, 1 and 0 put the three chasers on neighbouring lights, each showing a
        // different child; every 0.06s each moves one light on, so with 5 lights chaser 1 lights
        // 2, 3 and 4, then wraps to 0.
        int lightIndex1 = 2;
        DOTween.Sequence().AppendCallback(() =>
        {
            if (lightIndex1 >= lights.Count)
            {
                lightIndex1 = 0;
            }

            lights[lightIndex1].transform.GetChild(0).gameObject.SetActive(true);
        }).AppendInterval(0.06f).AppendCallback(() =>
        {
            lights[lightIndex1].transform.GetChild(0).gameObject.SetActive(false);
            lightIndex1++;
        }).SetId("getrollchangepanel_lightSeq1").SetLoops(Int32.MaxValue);

        int lightIndex2 = 1;
        DOTween.Sequence().AppendCallback(() =>
        {
            if (lightIndex2 >= lights.Count)
            {
                lightIndex2 = 0;
            }

            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(true);
        }).AppendInterval(0.06f).AppendCallback(() =>
        {
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(false);
            lightIndex2++;
        }).SetId("getrollchangepanel_lightSeq2").SetLoops(Int32.MaxValue);
        int lightIndex3 = 0;

        DOTween.Sequence().AppendCallback(() =>
        {
            if (lightIndex3 >= lights.Count)
            {
                lightIndex3 = 0;
            }

            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(true);
        }).AppendInterval(0.06f).AppendCallback(() =>
        {
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(false);
            lightIndex3++;
        }).SetId("getrollchangepanel_lightSeq3").SetLoops(Int32.MaxValue);
    }

    /// <summary>
    /// Staggers the pop-in by 0.048s per light, each growing from zero past 1.25 and 0.8 to full
    /// size in 0.42s.
    /// </summary>
    private IEnumerator ShowLight()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            // Setting zero scale before activating keeps a light from flashing at full size.
            lights[i].transform.localScale = Vector2.zero;
            lights[i].gameObject.SetActive(true);
            DOTween.Sequence().Append(lights[i].transform.DOScale(Vector2.one * 1.25f, 0.13f))
                .Append(lights[i].transform.DOScale(Vector2.one * 0.8f, 0.17f))
                .Append(lights[i].transform.DOScale(Vector2.one, 0.12f));
            yield return new WaitForSeconds(0.048f);
        }
    }

    /// <summary>
    /// Unlike the single-prize panel, closing here only reports false and plays no close ad.
    /// </summary>
    public override void OnCloseClick()
    {
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack(false);
        }
    }
}
