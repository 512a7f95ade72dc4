/*
 * Fills one wheel slot from a lottery entry. Init looks up the toy settings for the entry's type,
 * hides both the reward and no-reward views, then turns exactly one of them back on. An entry of
 * type None gets the empty view. Any other type gets its sprites from the UI atlas, a per-type
 * title layout and a name-and-count label.
 */
#region Namespace
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
#endregion
//抽奖项
public class FreeToyLotteryItem : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI nameTxt;
    public GameObject lightImg;
    private FreeToy toysSetting;
    //奖励项
    public GameObject noRewardGo;
    public GameObject rewardGo;
    public Image rewardBg;
    public Image titleBg;
    FreeToyLottery lotterySetting;
    public void Init(FreeToyLottery setting)
    {
        lotterySetting = setting;
        toysSetting = FreeToySetting.Instance.GetFreeToy(setting.freeToyType);
        // Both views are hidden first, so a slot reused for a different entry never shows the two
        // at once.
        rewardGo.gameObject.SetActive(false);
        noRewardGo.gameObject.SetActive(false);
        if (lotterySetting.freeToyType != FreeToyType.None)
        {
            rewardBg.sprite =MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, toysSetting.bgName);
            icon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, lotterySetting.icon);
            icon.SetNativeSize();
            
            titleBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, toysSetting.titleBg);

            // Energy and Firework share one title layout and Model has another; any other type
            // keeps whatever layout the prefab or an earlier Init left.
            switch (toysSetting.freeToyType)
            {
                case FreeToyType.Energy:
                case FreeToyType.Firework:
                    titleBg.rectTransform.anchoredPosition = new Vector2(titleBg.rectTransform.anchoredPosition.x, 5.7f);
                    titleBg.rectTransform.offsetMin = new Vector2(4.56f, titleBg.rectTransform.offsetMin.y );
                    titleBg.rectTransform.offsetMax = new Vector2(-4.56f, titleBg.rectTransform.offsetMax.y );
                    break;
                case FreeToyType.Model:
                    titleBg.rectTransform.anchoredPosition = new Vector2(titleBg.rectTransform.anchoredPosition.x, 11f);
                    titleBg.rectTransform.offsetMin = new Vector2(11.96f, titleBg.rectTransform.offsetMin.y );
                    titleBg.rectTransform.offsetMax = new Vector2(-13.08f, titleBg.rectTransform.offsetMax.y );
                    break;
                default:
                    break;
            }

            rewardGo.gameObject.SetActive(true);
            // Joins the toy name and the count with an x, so a name A with count 3 shows Ax3.
            nameTxt.text = string.Format("{0}x{1}", toysSetting.name, lotterySetting.count);
        }
        else
        {
            // The None branch sets no sprites or text, so those keep the values from any earlier
            // Init while hidden.
            noRewardGo.gameObject.SetActive(true);
        }
    }
}
