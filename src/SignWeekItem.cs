/*
 * One day tile of a seven-day sign-in calendar. Init fills the tile from that day's settings
 * (award name, count and icon) and then picks one of three looks from SignWeekDataParam. Claimable
 * today shows yellow with the highlight colour, already claimed shows blue with a grey overlay,
 * and any other day shows blue, with day 7 also turning on its extra effect. Every background,
 * shadow and effect is reset first, so Init can be called again on each refresh. SetShadowActive
 * sizes and places a shadow under the icon based on the icon's native size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class SignWeekItem : MonoBehaviour   {

    
    public Color normalColor;
    public Color canGetColor;

    public GameObject ItemBlueBg;
    public GameObject ItemYellowBg;
    public GameObject ItemGreyBg;

    public Image BlueShadowImg;
    public Image YellowShadowImg;

    public TextMeshProUGUI dayTxt;
    public TextMeshProUGUI itemTipTxt;
    public Image itemImg;


    private SignWeekDataParam signWeekDataParam;
    private SignWeekSettingStruct signWeekSetting;

    public GameObject lastDayEff;

    /// <summary>
    /// Indexed from 0, so day 1 maps to the first entry.
    /// </summary>
    public List<string> dayStr = new List<string>() { "第一天", "第二天", "第三天", "第四天", "第五天", "第六天", "第七天" };

    /// <summary>
    /// Reference icon width that the shadow widths are scaled against.
    /// </summary>
    private const int iconWidth = 200;
    private int dayId;
    public void Init(int dayId,SignWeekSettingStruct signWeekSetting,SignWeekDataParam signWeekDataParam)
    {
        this.dayId = dayId;
        this.signWeekSetting = signWeekSetting;
        this.signWeekDataParam= signWeekDataParam;

        int propType = (int)signWeekSetting.propType;
        itemTipTxt.text= SingletonBase<PropTypeData>.Instance.GetName(propType) + " x" + signWeekSetting.awardCount;
        string iconName = SingletonBase<PropTypeData>.Instance.GetIconName(propType);
        // A per-day icon name overrides the prop type's default icon and is drawn at 94% scale.
        if(!string.IsNullOrEmpty(signWeekSetting.iconName))
        {
            itemImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, signWeekSetting.iconName);
            itemImg.transform.localScale = Vector2.one * 0.94f;
        }
        else
        {
            itemImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        }
        // Native size must be set before the shadows are laid out, because SetShadowActive reads
        // the icon's rect.
        itemImg.SetNativeSize();
        // Only RGB is copied, so alpha is always 1 whatever the inspector colours hold.
        dayTxt.color = new Color(normalColor.r, normalColor.g, normalColor.b);
        dayTxt.text =GetDayStr(dayId-1);
        ItemBlueBg.SetActive(false);
        ItemYellowBg.SetActive(false);
        ItemGreyBg.SetActive(false);
        SetShadowActive(BlueShadowImg, false);
        SetShadowActive(YellowShadowImg, false);
        if (dayId == 7&&lastDayEff!=null)
        {
            lastDayEff.SetActive(false);
        }
        
        // CanSign is checked first, so a day that reports as both claimable and claimed is drawn
        // as claimable.
        if (signWeekDataParam.CanSign(dayId))
        { //可以领取
            dayTxt.color = new Color(canGetColor.r, canGetColor.g, canGetColor.b);
            ItemYellowBg.SetActive(true );
            SetShadowActive(YellowShadowImg, true);
        }
        else if (signWeekDataParam.HasSign(this.dayId))
        {  //已领取
            ItemBlueBg.SetActive(true );
            ItemGreyBg.SetActive(true);
            SetShadowActive(BlueShadowImg, true);
        }
        else
        {  //可能可以领取
            ItemBlueBg.SetActive (true );
            SetShadowActive(BlueShadowImg, true);
            if (dayId == 7 && lastDayEff != null)
            {
                lastDayEff.SetActive(true);
            }
        }

    }
    private void SetShadowActive(Image shadowImg, bool active)
    {
        if (shadowImg != null)
        {
           
            // A 300-wide icon gives a ratio of 1.5, so a 100-wide shadow is stretched to 150. The
            // shadow is placed below the icon by 30% of the icon's height. SetNativeSize runs
            // first so the stretching doesn't compound across repeated calls.
            float ratio = itemImg.rectTransform.rect.width / iconWidth;
            float shadowOffsetY = itemImg.rectTransform.rect.height*0.3f;
            shadowImg.gameObject.SetActive(active);
            shadowImg.SetNativeSize();
            shadowImg.rectTransform.sizeDelta = new Vector2(ratio * shadowImg.rectTransform.sizeDelta.x, shadowImg.rectTransform.sizeDelta.y);
            shadowImg.rectTransform.localPosition = new Vector2(itemImg.rectTransform.localPosition.x, itemImg.rectTransform.localPosition.y - shadowOffsetY);
        }
    }
    private string GetDayStr(int dayId)
    {
        // An out-of-range index returns empty text instead of throwing.
        if(dayId>=0&&dayId<dayStr.Count)
        {
            return dayStr[dayId];
        }
        return "";
    }
}
