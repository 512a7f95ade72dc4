/*
 * Shows a lucky-draw popup that sends the player on to the cash turntable. Show counts the opening
 * and plays the same content bounce, title pop, light ripple and three-chaser light loops as the
 * lucky-reward popup, and Hide kills those loops by id. No reward is rolled or paid here: closing
 * only reports an event, while GoBtnClick closes the panel and opens CashTurnTablePanel.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoCashTurnTablePanel : BasePanel
{
    public static GoCashTurnTablePanel Instance;

    public List<GameObject> lights;
    public GameObject titleGo;
    UITweenData titleGoData;

    public GameObject contentGo;
    UITweenData contentGoData;

    public GameObject goBtn;
    UITweenData goBtnData;


    bool isInitData;
    bool isNeedPause;

    public override void Init()
    {
        base.Init();
        Instance = this;
        //购买按钮
        contentGoData = new UITweenData(contentGo.transform);
        goBtnData = new UITweenData(goBtn.transform);
        titleGoData = new UITweenData(titleGo.transform);
    }
    public void InitData(Action callBack, bool needPause = true)
    {
        isNeedPause = false;
        isInitData = true;
    }
    public override void Hide()
    {
        // The chase loops stop with the panel; Show starts them again.
        DOTween.Kill("getrollchangepanel_lightSeq1");
        DOTween.Kill("getrollchangepanel_lightSeq2");
        DOTween.Kill("getrollchangepanel_lightSeq3");
        base.Hide();
        isInitData = false;
    }

    public override void Show()
    {
        base.Show();
        // The event carries the count from before this opening; AdLuckyDraw and, further down,
        // DrawCount each rise by one.
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.LuckyDraw, new string[] { "count", SingletonBase<PlayerCashTurnTableData>.Instance.AdLuckyDraw.ToString() });
        SingletonBase<PlayerCashTurnTableData>.Instance.AdLuckyDraw += 1;
        if (isNeedPause)
        {
            MonoSingletonBase<GameController>.Instance.Pause();
        }

        // Lights and their three chase children start hidden, and ShowLight and the loops bring
        // them back.
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].gameObject.SetActive(false);
            lights[i].transform.GetChild(0).gameObject.SetActive(false);
            lights[i].transform.GetChild(1).gameObject.SetActive(false);
            lights[i].transform.GetChild(2).gameObject.SetActive(false);

        }

        SingletonBase<PlayerFreeToyData>.Instance.DrawCount += 1;

        float lastTime = 0;

        // The content bounces from (1.2, 0.65) to its resting scale by about 0.845 s. The title
        // pops from 0.35 s and then starts ShowLight, and the button fades in from 0.5 s.
        contentGoData.transform.localScale = new Vector2(1.2f, 0.65f);

        var t = DOTween.Sequence();
        t.AppendInterval(0.145f);
        t.Append(contentGoData.transform.DOScale(new Vector2(contentGoData.GetOriScale().x * 0.9f, contentGoData.GetOriScale().y * 1.15f), 0.17f));
        t.Append(contentGoData.transform.DOScale(new Vector2(contentGoData.GetOriScale().x * 1.1f, contentGoData.GetOriScale().y * 0.92f), 0.18f).SetEase(Ease.OutSine));
        t.Append(contentGoData.transform.DOScale(new Vector2(contentGoData.GetOriScale().x * 0.96f, contentGoData.GetOriScale().y * 1.08f), 0.16f));
        t.Append(contentGoData.transform.DOScale(contentGoData.GetOriScale(), 0.19f).SetEase(Ease.OutSine));

        lastTime += 0.35f;
        titleGoData.transform.localScale = Vector2.zero;
        titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetEase(Ease.OutBack).SetDelay(lastTime).OnComplete(() =>
        {
            StartCoroutine(ShowLight());
        });
        lastTime += 0.15f;
        goBtn.GetComponent<CanvasGroup>().alpha = 0;
        goBtn.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetDelay(lastTime);
        lastTime += 0.25f;

        // This also stops a chase started by CashLuckyRewardPanel, since both panels use these
        // ids.
        DOTween.Kill("getrollchangepanel_lightSeq1");
        DOTween.Kill("getrollchangepanel_lightSeq2");
        DOTween.Kill("getrollchangepanel_lightSeq3");

        // Three chasers, one per child index, start one light apart (2, 1, 0) and step forward
        // every 0.06 s, wrapping to 0 before an index past the last light is used.
        int lightIndex = 2;
        var lightSeq = DOTween.Sequence();
        lightSeq.AppendCallback(() =>
        {
            if (lightIndex >= lights.Count)
            {
                lightIndex = 0;
            }
            lights[lightIndex].transform.GetChild(0).gameObject.SetActive(true);
        });
        lightSeq.AppendInterval(0.06f);
        lightSeq.AppendCallback(() =>
        {
            lights[lightIndex].transform.GetChild(0).gameObject.SetActive(false);
            lightIndex++;
        }).SetId("getrollchangepanel_lightSeq1").SetLoops(int.MaxValue, LoopType.Restart);

        int lightIndex2 = 1;
        var lightSeq2 = DOTween.Sequence();
        lightSeq2.AppendCallback(() =>
        {
            if (lightIndex2 >= lights.Count)
            {
                lightIndex2 = 0;
            }
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(true);
        });
        lightSeq2.AppendInterval(0.06f);
        lightSeq2.AppendCallback(() =>
        {
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(false);
            lightIndex2++;
        }).SetId("getrollchangepanel_lightSeq2").SetLoops(int.MaxValue, LoopType.Restart);

        int lightIndex3 = 0;
        var lightSeq3 = DOTween.Sequence();
        lightSeq3.AppendCallback(() =>
        {
            if (lightIndex3 >= lights.Count)
            {
                lightIndex3 = 0;
            }
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(true);
        });
        lightSeq3.AppendInterval(0.06f);
        lightSeq3.AppendCallback(() =>
        {
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(false);
            lightIndex3++;
        }).SetId("getrollchangepanel_lightSeq3").SetLoops(int.MaxValue, LoopType.Restart);
    }
    /// <summary>
    /// Pops the lights from zero through 1.25 and 0.8 to 1 with a 0.048 s stagger, and is started
    /// when the title tween completes.
    /// </summary>
    private IEnumerator ShowLight()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].transform.localScale = Vector2.zero;
            lights[i].gameObject.SetActive(true);
            var sq = DOTween.Sequence();
            sq.Append(lights[i].transform.DOScale((Vector2.one * 1.25f), 0.13f));
            sq.Append(lights[i].transform.DOScale((Vector2.one * 0.8f), 0.17f));
            sq.Append(lights[i].transform.DOScale((Vector2.one), 0.12f));
            yield return new WaitForSeconds(0.048f);



        }
    }

    /// <summary>
    /// Closing only reports the close event; nothing is paid out.
    /// </summary>
    public override void OnCloseClick()
    {
        base.OnCloseClick();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.LuckyDraw_Close);

    }

    public void GoBtnClick()
    {
        Debug.LogError(" === 111 === goBtnClick " + HideAction);
        // The pass-hide target is set before base.OnCloseClick closes this panel, and the
        // turntable panel opens after that.
        SetPassHideAction(PanelType.CashTurnTablePanel);
        base.OnCloseClick();
        Debug.LogError(" === 222 === goBtnClick " + HideAction);

        UIManager.Instance.ShowPanel(PanelType.CashTurnTablePanel, null);
        // This label marks the draw popup as the source, apart from the one CashLuckyRewardPanel
        // sends.
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Turntable,new string[] { "State","幸运抽奖" });

    }


}
