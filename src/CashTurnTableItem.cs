/*
 * Fills a turntable slot with a reward's icon and title sprites from the UI atlas, each sized to
 * its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashTurnTableItem : MonoBehaviour
{
    public Image titleImg;
    public Image icon;

    public void InitData(CashReward cashReward)
    {
        icon.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, cashReward.iconName);
        icon.SetNativeSize();
        titleImg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, cashReward.titleName);
        titleImg.SetNativeSize();
    }
}
