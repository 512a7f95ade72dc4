/*
 * Drives one chest marker in the daily task strip. Init greys the chest and shows the claimed
 * stamp and text once its task is done, PlayUpAnim animates the stamp landing, and PlayNextAnim
 * makes the chest hop. The burst effect is switched on for each animation and turned off one
 * second later, by method name, through Invoke.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DailyTaskBoxItem : MonoBehaviour
{
    public Image iconImage; //宝箱图片
    public UITweenData iconImgData;

    public GameObject getImage; //领取图片
    public GameObject getText; //领取文字
    private Image getImg;
    public UITweenData getImgTweenData;
    public UITweenData getTxtTweenData;

    public GameObject baoDianEff;

    private void Awake()
    {
        // Each UITweenData wraps a transform; its GetOriPos, GetOriScale and original fields serve
        // later as animation targets.
        getImg=getImage.GetComponent<Image>();
        getImgTweenData=new UITweenData(getImage.transform);
        getTxtTweenData=new UITweenData(getText.transform);
        iconImgData = new UITweenData(iconImage.transform);
        baoDianEff.SetActive(false);
    }

    public void Init(bool finish)
    {
        // Finished chests are tinted grey, and unfinished ones are reset to white.
        iconImage.color = finish ? (Color)new Color32(137, 130, 130, 255) : Color.white;
        getImage.SetActive(finish);
        getText.SetActive(finish);
    }

    void HideBaoDianEff()
    {
        if (baoDianEff != null)
        {
            baoDianEff.SetActive(false);
        }
    }
    
    public void PlayUpAnim()
    {
        if (baoDianEff != null)
        {
            baoDianEff.SetActive(true);
        }

        getImg.color = new Color(255,255,255,0);
        // The stamp starts at 3.5 times its size and shrinks to 1 over 0.4 seconds while fading in
        // over 0.55 seconds.
        getImgTweenData.transform.localScale = Vector2.one * 3.5f;
        getImgTweenData.transform.DOScale(1, 0.4f).SetEase(Ease.InOutCirc);
        getImg.DOFade(1, 0.55f);
        
        getTxtTweenData.transform.localScale = Vector2.zero;
        // The text starts scaled to zero, 50 units below its original spot. After a 0.65-second
        // delay it grows and rises back together.
        getTxtTweenData.transform.localPosition = getTxtTweenData.GetOriPos() - new Vector2(0, 50);
        Sequence sequence = DOTween.Sequence();
        sequence.Join(getTxtTweenData.transform.DOScale(getTxtTweenData.GetOriScale(), 0.35f).SetEase(Ease.InOutBack));
        sequence.Join(getTxtTweenData.transform.DOLocalMoveY(getTxtTweenData.GetOriPos().y, 0.42f))
            .SetEase(Ease.InOutBack);
        sequence.SetDelay(0.65f);
        // Invoke finds the method by its name string, so renaming HideBaoDianEff breaks this call.
        Invoke("HideBaoDianEff",1f);
    }

    public void PlayNextAnim()
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Join(iconImage.transform.DOLocalJump(iconImgData.oriLocalPos, 135, 1, 0.4f)
            .SetEase(Ease.OutCirc).OnComplete(() =>
            {
                if (baoDianEff != null)
                {
                    baoDianEff.SetActive(true);
                }
                Invoke("HideBaoDianEff",1f);
            }));
        iconImage.transform.localScale = iconImgData.GetOriScale();
        // After a 0.4-second hop of height 135 back to its original spot, the chest squashes to
        // 1.06 times its width and 0.58 times its height over 0.26 seconds. It then returns to its
        // original scale in 0.17 seconds, and the whole sequence waits 1.6 seconds before
        // starting.
        sequence.Append(iconImage.transform.DOScale(new Vector2(iconImgData.oriLocalScale.x*1.06f, iconImgData.oriLocalScale.y*0.58f), 0.26f)).SetEase(Ease.InOutQuart);
        sequence.Append(iconImage.transform.DOScale(iconImgData.oriLocalScale, 0.17f))
            .SetEase(Ease.InOutQuart);
        sequence.SetDelay(1.6f);
    }
}
