using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One prize of the cash turntable's prize list: icon and "name x count". It pops in with a delay
/// when the panel opens.
/// </summary>
public class CashLotteryItem : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI nameTxt;

    public void InitData(CashReward cashReward)
    {
        icon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, cashReward.iconName);
        icon.SetNativeSize();
        nameTxt.text = string.Format("{0}x{1}", cashReward.name, cashReward.count);
    }

    public void HideItem()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
    }

    public void ShowAnim(float delayTime)
    {
        transform.DOScale(Vector3.one, 0.2f).SetDelay(delayTime).SetEase(Ease.OutBack);
    }
}
