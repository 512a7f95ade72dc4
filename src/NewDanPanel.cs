/*
 * Short rank-promotion popup: Show picks the rank from the better of the current score and the
 * saved record, sets its badge and title, plays an entry tween and closes itself after 1.2
 * seconds. Whichever close path runs, manual or automatic, calls onCallBack once and clears it,
 * and Hide may then start the next guide step for first-time players.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class NewDanPanel : BasePanel
{
    public static NewDanPanel Instance;

    //UI相关
    public GameObject boxImg;
    private UITweenData boxImgData;

    public Image bgImg;
    private UITweenData bgImgData;

    public TextMeshProUGUI titleTxt;
    private UITweenData titleTxtData;

    public System.Action onCallBack;

    public override void Init()
    {
        base.Init();
        Instance = this;

        boxImgData = new UITweenData(boxImg.transform);
        bgImgData = new UITweenData(bgImg.transform);
        titleTxtData = new UITweenData(titleTxt.transform);
    }

    public override void Show()
    {
        base.Show();

        int score = Mathf.RoundToInt(GameData.Instance.ScoreCount);
        int oldRecord = Mathf.RoundToInt(PlayerData.Instance.ScoreRecord);

        // Rounding both values before comparing means a record of 99.6 counts as 100.
        int index = DanData.Instance.GetDanIndex(Mathf.Max(score, oldRecord));
        string spriteName = DanData.Instance.GetSpriteName(index);

        Image box = boxImg.GetComponent<Image>();
        box.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, spriteName);
        box.SetNativeSize();

        titleTxt.text = string.Format("晋升到{0}段位！", DanData.Instance.GetName(index));

        ShowTween();

        // Auto-close timer; OnCloseClick cancels it, so a manual close is not followed by a second
        // close.
        Invoke("AutoClose", 1.2f);
    }

    /// <summary>
    /// Calls the base close directly, since the timer has already fired and needs no cancelling.
    /// </summary>
    void AutoClose()
    {
        base.OnCloseClick();

        if (onCallBack != null)
        {
            onCallBack();
            // Clearing the callback stops a later close from running it again.
            onCallBack = null;
        }
    }

    public override void Hide()
    {
        base.Hide();

        if (PlayerGuideData.Instance.IsFirstEnterGame)
        {
            UIManager.Instance.SetGraphicRaycasterState(true);
            MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.FirstEnterScorePanel);
        }
        else if (PlayerGuideData.Instance.IsMainPageStart)
        {
            UIManager.Instance.SetGraphicRaycasterState(true);
            MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.SecondEnterScorePanel);
        }
    }

    public override void OnCloseClick()
    {
        CancelInvoke("AutoClose");//防止重复调用

        base.OnCloseClick();
        if (onCallBack != null)
        {
            onCallBack();
            onCallBack = null;
        }
    }

    /// <summary>
    /// Box drops from 260 units above over 0.25 s, squashes to 1.15 by 0.92 after 0.17 s and
    /// springs back; 0.3 s after the start, the background fades in while sliding from 1000 left
    /// and the title grows from zero.
    /// </summary>
    public void ShowTween(float delay = 0)
    {
        boxImgData.transform.localPosition = new Vector2(boxImgData.oriLocalPos.x, boxImgData.oriLocalPos.y+260);
        boxImgData.transform.DOLocalMoveY(boxImgData.oriLocalPos.y, 0.25f).SetEase(Ease.InOutBack).SetDelay(delay);
        Sequence s = DOTween.Sequence();
        s.Append(boxImgData.transform.DOScale(new Vector2(boxImgData.oriLocalScale.x * 1.15f, boxImgData.oriLocalScale.y * 0.92f), 0.11f));
        s.Append(boxImgData.transform.DOScale(boxImgData.oriLocalScale, 0.09f));
        s.SetDelay(delay+0.17f);

        delay += 0.3f;

        bgImg.color = new Color(255, 255, 255, 0);
        bgImg.DOFade(1, 0.3f).SetDelay(delay);

        bgImgData.transform.localPosition = new Vector2(bgImgData.oriLocalPos.x - 1000, bgImgData.oriLocalPos.y);
        bgImgData.transform.DOLocalMoveX(bgImgData.oriLocalPos.x, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);

        titleTxtData.transform.localScale = Vector2.zero;
        titleTxtData.transform.DOScale(titleTxtData.oriLocalScale, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);
    }
}
