/*
 * Shows the single-prize cash turntable reward popup, with a plain, double or triple claim chosen
 * by InitData's times. Init must run first to capture the original scales, and InitData must run
 * before Show to pick the button and store the callback. The callback gets true for a plain claim,
 * the ad result for a multiplied claim and false on close. Show plays the entry animation and
 * starts three endless light chases, which Hide kills by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable CS0168

public class CashReward1Panel : BasePanel
{
    public static CashReward1Panel Instance;
    /// <summary>
    /// Each light needs at least three children, because each of the three chases lights one child.
    /// </summary>
    public List<GameObject> lights;

    public GameObject titleGo;
    private UITweenData titleGoData;
    public GameObject contentGo;
    private UITweenData contentGoData;
    public GameObject goBtn;
    private UITweenData goBtnData;

    public Image rewardIcon;
    public GameObject btn1;
    public GameObject btn2;
    public GameObject btn3;
    public Image adTipsImg;
    public Image drawTipsImg;
    public GameObject closeBtn;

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

    public void InitData(string iconName, int times, Action<bool> callBack)
    {
        this.times = times;
        this.callBack = callBack;
        rewardIcon.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        rewardIcon.SetNativeSize();

        // A times value outside 1 to 3 shows no button, shows the ad tip and hides the close
        // button.
        btn1.SetActive(times == 1);
        btn2.SetActive(times == 2);
        btn3.SetActive(times == 3);

        // The plain claim offers no close button.
        closeBtn.SetActive((times == 2 || times == 3));

        adTipsImg.gameObject.SetActive(!(times == 1));
        drawTipsImg.gameObject.SetActive((times == 1));

        if (times != 1)
        {
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Show, "state", "show");
        }
    }

    public void    OnGet()
    {
        // Calls the base close directly, skipping this class's override, so the callback gets only
        // true and the close counter does not move.
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack(true);
        }
        CashTurnTablePanel.Instance.Refresh();
    }

    public void OnTwoTimeGet()
    {
        base.OnCloseClick();
        // Blocks repeat taps until the ad callback clears the flag.
        if (click1) return;
        click1 = true;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Click,"state","click");
        AdManager.Instance.ShowAD(ADSpot.VideoCashLotteryDouble, (result) =>
        {
            click1 = false;
            if (callBack != null)
            {
                callBack(result);
            }
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Finish,"state","finish");
            CashTurnTablePanel.Instance.Refresh();
        });
    }

    public void OnThreeTimeGet()
    {
        base.OnCloseClick();
        // Uses its own flag, so a pending double ad does not block the triple one.
        if (click2) return;
        click2 = true;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Click,"state","click");
        AdManager.Instance.ShowAD(ADSpot.VideoCashLotteryTriple, (result) =>
        {
            click2 = false;
            if (callBack != null)
            {
                callBack(result);
            }
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ManyTimeAward_Finish,"state","finish");
            CashTurnTablePanel.Instance.Refresh();
        });
    }

    bool click1 = false;
    private bool click2 = false;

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
        // Lights stay hidden until ShowLight pops them in; until then the chases below toggle
        // children of lights that are still hidden.
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].gameObject.SetActive(false);
            lights[i].transform.GetChild(0).gameObject.SetActive(false);
            lights[i].transform.GetChild(1).gameObject.SetActive(false);
            lights[i].transform.GetChild(2).gameObject.SetActive(false);
        }
        float delay = 0;
        // Starts wide and flat, holds for 0.145s, then wobbles through 0.9/1.15, 1.1/0.92 and
        // 0.96/1.08 of the original scale before settling, about 0.845s in all.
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
        // The title pops from zero at 0.35s and takes 0.38s, so the lights begin at about 0.73s.
        titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(() =>
        {
            StartCoroutine(ShowLight());
        });

        delay += 0.15f;
        // Only the button InitData activated fades in, starting at 0.5s; for a times value outside
        // 1 to 3 none does.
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
        // Killing by id keeps repeated Show calls from stacking loops; CashReward2Panel uses the
        // same ids, so Show or Hide on either panel stops both chases.
        DOTween.Kill("getrollchangepanel_lightSeq1");
        DOTween.Kill("getrollchangepanel_lightSeq2");
        DOTween.Kill("getrollchangepanel_lightSeq3");
        // The chasers start on lights 2, 1 and 0, each with its own child, and step on every
        // 0.06s; with 8 lights the next tick lights 3, 2 and 1, and each index wraps to 0 when it
        // reaches lights.Count.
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

            // Stepping after switching off lets the wrap check at the start of the next loop catch
            // an index equal to Count.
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
    /// Pops the lights in 0.048s apart, each scaling from zero to 1.25, 0.8 and 1 over 0.42s; with
    /// 10 lights the last starts 0.432s after the first.
    /// </summary>
    private IEnumerator ShowLight()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].transform.localScale = Vector2.zero;
            lights[i].gameObject.SetActive(true);
            DOTween.Sequence().Append(lights[i].transform.DOScale(Vector2.one * 1.25f, 0.13f))
                .Append(lights[i].transform.DOScale(Vector2.one * 0.8f, 0.17f))
                .Append(lights[i].transform.DOScale(Vector2.one, 0.12f));
            yield return new WaitForSeconds(0.048f);
        }
    }

    public override void OnCloseClick()
    {
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack(false);
        }

        // Nothing else resets this, so it counts closes across showings; every third close plays
        // the close ad with no callback and restarts the count.
        closeClick++;
        if (closeClick == 3)
        {
            AdManager.Instance.ShowAD(ADSpot.SceneCashMultRewardClose, null);
            closeClick = 0;
        }
    }

    private int closeClick = 0;
}
