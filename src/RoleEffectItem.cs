/*
 * Shows one role effect row: Init maps an effect type name to an icon and description, and Refresh
 * writes the bonus percentage for the player's role effect level.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoleEffectItem : MonoBehaviour
{
    public Image iconImage;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI addText;

    public void Init(string effectTypeStr)
    {
        RoleEffectType effectType = (RoleEffectType)Enum.Parse(typeof(RoleEffectType), effectTypeStr);
        string iconName = "";
        string desc = "";
        switch (effectType) 
        {
            case RoleEffectType.AddEnergy:
                iconName = "icon-jbjc";
                desc = "结算时获得能量币加成";
                break;
            case RoleEffectType.AddKill:
                iconName = "icon-drjc";
                desc = "结算时击败敌人数量加成";
                break;
            case RoleEffectType.AddScore:
                iconName = "icon-jfjc";
                desc = "结算时获得积分加成";
                break;
        }
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImage.SetNativeSize();
        descText.text = desc;
        Refresh();
    }

    public void Refresh()
    {
        var val = 0;
        // Level 0 shows 0%; any other level shows that level's total value, which does not depend
        // on this row's effect type.
        if (SingletonBase<PlayerData>.Instance.RoleEffectLevel > 0)
        {
            val = SingletonBase<RoleEffectData>.Instance.GetTotalValue(SingletonBase<PlayerData>.Instance.RoleEffectLevel);
        }
        addText.text = $"{val}" + "%";
    }

}
