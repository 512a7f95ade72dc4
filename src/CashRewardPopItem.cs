/*
 * Animates one floating reward badge. InitData sets its icon from the current loop's cash reward
 * for the prop type, the count text and a start delay. Start then fades it in, moves it down to
 * local y -900 and destroys it.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CashRewardPopItem : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Image iconImg;
    public TextMeshProUGUI countTxt;

    private float delay = 0;

    private void Awake()
    {
        canvasGroup.alpha = 0;
        transform.localPosition = Vector2.zero - new Vector2(0, 0);
    }
    /// <summary>
    /// Reads delay, so InitData must come first; the object is destroyed at delay+1.1s, only 0.4s
    /// into the 3s fade-out.
    /// </summary>
    private void Start()
    {
        canvasGroup.DOFade(1, 0.1f).SetDelay(delay);
        transform.DOLocalMoveY(-900, 1.1f).OnComplete(() =>
        {
            Destroy(gameObject);
        }).SetDelay(delay);
        canvasGroup.DOFade(0, 3).SetDelay(delay+0.7f);
    }

    public void InitData(PropType propType,int count,float delay = 0)
    {
        this.delay = delay;
        var cashReward = CashTurnTableSetting.Instance.GetCurLoopCashReward(propType);
        iconImg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, cashReward.iconName);
        iconImg.SetNativeSize();
        countTxt.text = count.ToString();
    }
}
