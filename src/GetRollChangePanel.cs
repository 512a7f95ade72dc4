/*
 * Grants one wheel draw each time the popup is shown. Show increments the player's DrawCount,
 * plays a squash-and-stretch entry, pops the lights in once the title finishes and starts three
 * chase-light loops. InitData stores a callback that survives only until the next Hide, so a Show
 * without InitData drops any earlier one. Closing fires that callback and resumes gameplay outside
 * SkyCity, while the go button closes through the base class and hands the callback to
 * FreeToyPanel, whose Hide fires it.
 */
#region Namespace
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#endregion
//获得抽奖次数弹窗
public class GetRollChangePanel : BasePanel
{
    public static GetRollChangePanel Instance;
    //灯光
    public List<GameObject> lights;
    //动画
    public GameObject titleGo;
    private UITweenData titleGoData;

    public GameObject contentGo;
    private UITweenData contentGoData;

    public GameObject goBtn;
    private UITweenData goBtnData;

    public override void Init()
    {
        base.Init();
        Instance = this;
        contentGoData = new UITweenData(contentGo.transform);
        goBtnData = new UITweenData(goBtn.transform);
        titleGoData = new UITweenData(titleGo.transform);
    }

    private Action callBack;
    /// <summary>
    /// Set by InitData and cleared by Hide; Show reads it to decide whether the stored callback
    /// belongs to this showing.
    /// </summary>
    bool isInitData;
    bool isNeedPause;
    public void InitData(Action callBack,bool needPause=true)
    {
        isNeedPause = false;
        this.callBack = null;
        this.callBack = callBack;
        isInitData = true;
    }
    public override void Hide()
    {
        base.Hide();
        isInitData = false;
    }
    public override void Show()
    {
        base.Show();

        if (isNeedPause)
        {
            MonoSingletonBase<GameController>.Instance.Pause();
        }

        // A callback left over from an earlier showing is dropped unless InitData ran since the
        // last Hide.
        if (isInitData == false)
        {
            callBack = null;
        }
        // Every light and its three children start hidden; ShowLight reveals the lights and the
        // chase loops light the children.
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].gameObject.SetActive(false);
            lights[i].transform.GetChild(0).gameObject.SetActive(false);
            lights[i].transform.GetChild(1).gameObject.SetActive(false);
            lights[i].transform.GetChild(2).gameObject.SetActive(false);
        }

        // Each showing adds one draw, so showing the panel twice grants two.
        SingletonBase<PlayerFreeToyData>.Instance.DrawCount++;

        #region 动效
        float time = 0f;
        // Content starts at 1.2 by 0.65 and bounces through alternating width and height ratios
        // back to its recorded scale, about 0.85 seconds in all.
        contentGoData.transform.localScale = new Vector2(1.2f, .65f);
        Vector2 scale1 = new Vector2(contentGoData.GetOriScale().x  * (0.9f), contentGoData.GetOriScale().y * (1.15f));
        Vector2 scale2 = new Vector2(contentGoData.GetOriScale().x * (1.1f), contentGoData.GetOriScale().y * (0.92f));
        Vector2 scale3 = new Vector2(contentGoData.GetOriScale().x * (0.96f), contentGoData.GetOriScale().y * (1.08f));
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(.145f);
        seq.Append(contentGoData.transform.DOScale(scale1, .17f));
        seq.Append(contentGoData.transform.DOScale(scale2, .18f).SetEase(Ease.OutCubic));
        seq.Append(contentGoData.transform.DOScale(scale3, .16f));
        seq.Append(contentGoData.transform.DOScale(contentGoData.GetOriScale(), .19f).SetEase(Ease.OutCubic));
        time += .35f;

        titleGoData.transform.localScale = Vector2.zero;
        titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetDelay(time).SetEase(Ease.OutBack)
            .OnComplete(() => {
                StartCoroutine(ShowLight());
            });
        time += .15f;


        // The button fades in from transparent, starting 0.5 seconds in.
        goBtn.GetComponent<CanvasGroup>().alpha = 0;
        goBtn.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetDelay(time);
        time += .25f;


        int lightIndex1 = 2;
        // Killing the three ids first keeps a repeat Show from stacking a second set of loops.
        DOTween.Kill("getrollchangepanel_lightSeq1", false);
        DOTween.Kill("getrollchangepanel_lightSeq2", false);
        DOTween.Kill("getrollchangepanel_lightSeq3", false);
        Sequence sequence_l = DOTween.Sequence();
        // Each index is captured by its loop's callbacks and wraps to 0 before lighting; the
        // starts 2, 1 and 0 keep the three child lights one light apart as they chase.
        sequence_l.AppendCallback(() =>
        {
            if (lightIndex1 >= lights.Count)
            {
                lightIndex1 = 0;
            }
            lights[lightIndex1].transform.GetChild(0).gameObject.SetActive(true);
        });
        sequence_l.AppendInterval(.06f);
        sequence_l.AppendCallback(() =>
        {
            lights[lightIndex1].transform.GetChild(0).gameObject.SetActive(false);
            lightIndex1++;
        });
        sequence_l.SetLoops(int.MaxValue).SetId("getrollchangepanel_lightSeq1");

        int lightIndex2 = 1;
        Sequence sequence_m = DOTween.Sequence();
        sequence_m.AppendCallback(() =>
        {
            if (lightIndex2 >= lights.Count)
            {
                lightIndex2 = 0;
            }
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(true);
        });
        sequence_m.AppendInterval(.06f);
        sequence_m.AppendCallback(() =>
        {
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(false);
            lightIndex2++;
        });
        sequence_m.SetLoops(int.MaxValue).SetId("getrollchangepanel_lightSeq2");

        int lightIndex3 = 0;
        Sequence sequence_r = DOTween.Sequence();
        sequence_r.AppendCallback(() =>
        {
            if (lightIndex3 >= lights.Count)
            {
                lightIndex3 = 0;
            }
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(true);
        });
        sequence_r.AppendInterval(.06f);
        sequence_r.AppendCallback(() =>
        {
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(false);
            lightIndex3++;
        });
        sequence_r.SetLoops(int.MaxValue).SetId("getrollchangepanel_lightSeq3");
        #endregion
    }

    /// <summary>
    /// Each light overshoots to 1.25, dips to 0.8 and settles at 1, with the next light starting
    /// 0.048 seconds later.
    /// </summary>
    IEnumerator ShowLight()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].transform.localScale = Vector2.zero;
            lights[i].gameObject.SetActive(true);
            Sequence seq = DOTween.Sequence();
            seq.Append(lights[i].transform.DOScale(Vector2.one * 1.25f, .13f));
            seq.Append(lights[i].transform.DOScale(Vector2.one * 0.8f, .17f));
            seq.Append(lights[i].transform.DOScale(Vector2.one * 1f, .12f));

            yield return new WaitForSeconds(0.048f);
        }
    }
    public override void OnCloseClick()
    {

        base.OnCloseClick();
        // The callback runs once and is then cleared.
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }

        if (SingletonBase<GameData>.Instance.CurRunSceneType != SceneType.SkyCity)
        {
            if (SingletonBase<GameData>.Instance.CurRunSceneType != SceneType.SkyCity && isNeedPause)
            {
                {
                    MonoSingletonBase<GameController>.Instance.Resume();
                }
            }
            if (!isNeedPause)
            {
                MonoSingletonBase<GameController>.Instance.Resume();
            }
        }
    }

    public void GoBtnClick()
    {
        // Calls the base close directly and skips this class's override, so the callback is
        // neither fired nor cleared here and gameplay is not resumed. FreeToyPanel receives the
        // callback and fires it from its own Hide.
        base.OnCloseClick();
        FreeToyPanel.Instance.InitData(callBack);
        UIManager.Instance.ShowPanel(PanelType.FreeToyPanel, null);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_FreeToy, new string[] { "State", "获得抽奖次数弹窗" });
    }
}
