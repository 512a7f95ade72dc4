/*
 * Shows one entry in a list of exchangeable toys. Init stores the entry's slot index, and Refresh
 * reads the matching FreeToySetting entry and the player's progress to fill the name, count and
 * icons. Init must run before an exchange click, because the click reads the setting Refresh
 * stored. ShowAnim plays an entrance that slides the item up into place once its layout is built.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FreeToyItem : MonoBehaviour
{
    public Image iconBg;
    public Image icon;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI countTxt;
    int index ;
    FreeToy freeToySetting;
    UITweenData tweenData;
    public CanvasGroup canvasGroup;
    private void Awake()
    {
        // Created from the item's own transform; its stored pose is refreshed once, after layout,
        // in UpdateLayout.
        tweenData = new UITweenData(transform);
    }


    public void HideItem()
    {
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, so an inactive item is skipped.
    /// </summary>
    public void ShowAnim(float delay)
    {
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(UpdateLayout(this.gameObject.GetComponent<RectTransform>(), delay));
        }
        
    }

    IEnumerator UpdateLayout(RectTransform rect,float delay)
    {
        // 强制重建布局
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        // 等待布局计算完成
        yield return new WaitForEndOfFrame();

        // Under a layout group the final position is known only after the rebuild and the frame
        // end. The resting pose is therefore captured at that point, and only the first time.
        if (!tweenData.isInit)
        {
            tweenData.UpdateData();
            tweenData.isInit = true;
        }

        canvasGroup.alpha = 0;
        // Starts transparent and 400 units below its resting y. It then rises over 0.26s and fades
        // in over 0.23s, both after the given delay.
        transform.localPosition = new Vector2(tweenData.oriLocalPos.x, tweenData.oriLocalPos.y - 400);
        transform.DOLocalMoveY(tweenData.oriLocalPos.y, 0.26f).SetDelay(delay).SetEase(Ease.OutSine);
        canvasGroup.DOFade(1, 0.23f).SetDelay(delay);
        yield return new WaitForEndOfFrame();
    }
    public void OnExchangeBtnClick()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Exchange_Click);
        int needCount = freeToySetting.count;
        FreeToyType type = freeToySetting.freeToyType;
        int curToyProgressCount = SingletonBase<PlayerFreeToyData>.Instance.GetToyProgressCount(type);
        // Updates the count label with the latest progress before deciding.
        countTxt.text = curToyProgressCount + "/" + needCount;
        // With enough progress, the required amount is deducted and the per-type and success
        // events are sent.
        if (curToyProgressCount >= needCount)
        {
            switch (freeToySetting.freeToyType)
            { 
               case FreeToyType.CardA:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Toy1Finish);
                    break;
               case FreeToyType.CardB:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Toy2Finish);

                    break;
                case FreeToyType.Model:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Toy3Finish);
                    break;
            }

            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Exchange_Success);
            SingletonBase<PlayerFreeToyData>.Instance.ReduceToyPregressCount(type, needCount);

            // Refresh redraws the count after the deduction.
            Refresh();
        }
        else
        {
            // When progress falls short, the message depends on TestMode. Outside test mode it
            // shows the shortfall: 10 needed with 7 held shows 3.
            if (BuildSetting.Instance.TestMode)
            {
                FreeToyTipsPanel.Instance.InitData(string.Format("请联系微信客服号example_support提供个人信息，兑换玩具"));
                UIManager.Instance.ShowPanel(PanelType.FreeToyTipsPanel);
            }
            else
            {
                FreeToyTipsPanel.Instance.InitData($"再收集{needCount - curToyProgressCount}件就能兑换了");
                UIManager.Instance.ShowPanel(PanelType.FreeToyTipsPanel);
            }
        }

    }


    public void Refresh()
    {
        // index must be a valid slot in freeToys; the entry is cached for OnExchangeBtnClick.
        freeToySetting = FreeToySetting.Instance.freeToys[index];
        nameTxt.text = freeToySetting.name;
        int needCount = freeToySetting.count;
        FreeToyType type = freeToySetting.freeToyType;
        int curToyProgressCount = SingletonBase<PlayerFreeToyData>.Instance.GetToyProgressCount(type);
        countTxt.text = curToyProgressCount + "/" + needCount;
        iconBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, freeToySetting.bgName);
        icon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, freeToySetting.iconName);
        icon.SetNativeSize();
    }

    public void Init(int index)
    {
        this.index = index;
        Refresh();
    }

}
