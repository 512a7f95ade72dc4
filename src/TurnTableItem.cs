/*
 * Displays one prize slot of the wheel and animates its icon with DOTween. Awake records the
 * icon's rect transform. InitData fills the text, colour and sprite from a TurnTableAward. The
 * idle and entry tweens move and scale relative to the recorded values, so Awake must have run
 * before either tween method is called.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TurnTableItem : MonoBehaviour
{
    public TextMeshProUGUI descTxt;
    public Image iconImg;

    /// <summary>
    /// Rest pose for the tweens: IdleTween bobs around its local position and EnterIconTween pulses
    /// around its local scale.
    /// </summary>
    private TweenRectransformData RTD_iconImg;

    public void Awake()
    {
        RTD_iconImg = new TweenRectransformData(iconImg.rectTransform);
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="turnTableAward"></param>
    public void InitData(TurnTableAward turnTableAward)
    {
        descTxt.text = turnTableAward.desc;
        Color color = turnTableAward.descColor;
        // Rebuilds the colour from its RGB channels only, so the text is always fully opaque
        // whatever alpha the configured colour has.
        descTxt.color = new Color(color.r,color.g,color.b);
        
        string iconName = SingletonBase<PropTypeData>.Instance.GetIconName((int)turnTableAward.propType);
        iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        // Native size is applied first. The switch then shrinks equipment clip icons to 70%, so a
        // 100-pixel sprite shows at 70, and resets every other prop to scale 1 so a reused item
        // does not keep an earlier scale.
        iconImg.SetNativeSize();

        switch (turnTableAward.propType)
        {
            case PropType.Equip_Clip_1:
            case PropType.Equip_Clip_2:
            case PropType.Equip_Clip_3:
            case PropType.Equip_Clip_4:
            case PropType.Equip_Clip_5:
                iconImg.transform.localScale = Vector2.one * 0.7f;
                break;
            default:
                iconImg.transform.localScale = Vector2.one;
                break;
        }
    }

    private void HandleDOGetter()
    {
    }
    
    public void IdleTween()
    {
        var sequence = DOTween.Sequence();
        // Bobs up 20 units in 0.12 s and back in 0.15 s; SetLoops(-1) repeats forever, and the
        // sequence is neither stored nor given an id.
        sequence.Append(iconImg.transform.DOLocalMoveY(RTD_iconImg.localPosition.y + 20, 0.12f));
        sequence.Append(iconImg.transform.DOLocalMoveY(RTD_iconImg.localPosition.y, 0.15f));

        sequence.SetLoops(-1);
    }

    public void EnterIconTween(float delay)
    {
        //缩放动画
        var scaleSequence = DOTween.Sequence();
        // Pulses to 0.88, 1.12, 0.9 and 1.14 times the rest scale, then back to 1, in five 0.12 s
        // steps: 0.6 s after the delay.
        scaleSequence.Append(iconImg.transform.DOScale(RTD_iconImg.localScale * 0.88f, 0.12f));
        scaleSequence.Append(iconImg.transform.DOScale(RTD_iconImg.localScale * 1.12f, 0.12f));
        scaleSequence.Append(iconImg.transform.DOScale(RTD_iconImg.localScale * 0.9f, 0.12f));
        scaleSequence.Append(iconImg.transform.DOScale(RTD_iconImg.localScale * 1.14f, 0.12f));
        scaleSequence.Append(iconImg.transform.DOScale(RTD_iconImg.localScale, 0.12f));
        scaleSequence.SetDelay(delay);
     
        //震动动画
        var shakeSequence = DOTween.Sequence();
        // Rocks ±30 degrees on Z, starting 0.25 s after the scale pulse so the two overlap; the
        // steps total 0.07 + 3 × 0.12 + 0.07 = 0.5 s.
        shakeSequence.Append(iconImg.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.07f));
        shakeSequence.Append(iconImg.transform.DOLocalRotate(new Vector3(0, 0, -30), 0.12f));
        shakeSequence.Append(iconImg.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.12f));
        shakeSequence.Append(iconImg.transform.DOLocalRotate(new Vector3(0, 0, -30), 0.12f));
        shakeSequence.Append(iconImg.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.07f));
        shakeSequence.SetDelay(delay + 0.25f);
    }
}
