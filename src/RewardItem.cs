/*
 * Fills one reward cell with an icon, a background frame, a count and a name. One Init takes
 * sprite names and text directly; the other looks the icon and name up by prop id, picks the frame
 * by prop type and scales the icon by type and by the calling panel. The count and name texts are
 * optional and skipped when not assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//吃到奖励后弹框物体
public class RewardItem : MonoBehaviour
{
    public Image bgImage;
    public Image iconImage;
    public TextMeshProUGUI countText;
    public TextMeshProUGUI nameText;
    /// <summary>
    /// 初始化奖励物体
    /// </summary>
    /// <param name="iconName">icon的名字</param>
    /// <param name="bgName">背景色的名字</param>
    /// <param name="propName">属性名字</param>
    /// <param name="count">数量</param>
    public void Init(string iconName, string bgName, string propName, int count)
    {
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImage.SetNativeSize();

        //底
        bgImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgName);

        //数量
        if (countText != null)
        {
            countText.text = count.ToString();
        }

        //名称
        if (nameText != null)
        {
            nameText.text = propName;
        }
        // Restores full icon scale, since the other Init may have shrunk this cell earlier.
        iconImage.transform.localScale = Vector2.one;
    }

    public void Init(int propId, int propCount, PanelType panelType = PanelType.None)
    {
        string IconName = SingletonBase<PropTypeData>.Instance.GetIconName(propId);
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, IconName);
        iconImage.SetNativeSize();
        PropType propTypeEnum = (PropType)propId;
        // Default frame for any prop type that none of the switch cases below names.
        string rectName = "bg-daoju-lan";
        switch (propTypeEnum)
        {
            case PropType.Coin:
            case PropType.Jewel:
                rectName = "bg-daoju-huang";
                break;
            case PropType.CardA:
                rectName = "wj-lvkuang";
                break;
            case PropType.CardB:
                rectName = "wj-lankuang";
                break;
            case PropType.Model:
                rectName = "wj-zikuang";
                break;
        }
        //底
        bgImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, rectName);

        //数量
        if (countText != null)
        {
            countText.text = propCount.ToString();
        }
        //名称
        if (nameText != null)
        {
            nameText.text = SingletonBase<PropTypeData>.Instance.GetName(propId);
        }
        //图片缩小
        if (propTypeEnum == PropType.CardComplete ||
            propTypeEnum == PropType.ComA ||
            propTypeEnum == PropType.ComB ||
            propTypeEnum == PropType.ComC ||
            propTypeEnum == PropType.ComD
            )
        {
            iconImage.transform.localScale = Vector2.one * .7f;
        }
        else
        {
            iconImage.transform.localScale = Vector2.one;
        }
        //商店的图片变小
        if (panelType == PanelType.ShopPanel)
        {
            // Multiplies the type scale, so a shop cell shows those types at 0.35 and others at
            // 0.5.
            iconImage.transform.localScale *= 0.5f;
        }
    }
}
