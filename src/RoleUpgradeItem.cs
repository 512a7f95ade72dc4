/*
 * Shows one node of a role upgrade chain, chosen by id. Init compares the id with
 * PlayerData.RoleEffectLevel and the furthest city against RoleEffectData city levels to show one
 * of three states: unlocked, next to unlock with a looping pulse, or locked. ShowUpEff and
 * ShowNextEff play a burst, then re-run Init through Refresh after 0.4 seconds to show the new
 * state, and HideUpEff removes the burst after one second. The tweens use the original transforms
 * captured in Awake.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class RoleUpgradeItem : MonoBehaviour
{
    public Image iconImg;
    public Image lockImg;
    public UITweenData tweenData;

    public CanvasGroup focusCG;
    public UITweenData focusGoData;

    public GameObject normalGo;
    public TMPro.TextMeshProUGUI normalCountTxt;

    public GameObject lockGo;
    public TMPro.TextMeshProUGUI lockCountTxt;

    public GameObject focusGo;
    public TMPro.TextMeshProUGUI focusCountTxt;

    public GameObject iconGo;
    public UITweenData iconTweenData;
    public GameObject upBaodianEff;

    public int id;
    //永久收集
    public GameObject scaleGo;
    public UITweenData scaleDataGo;
    //连接
    public GameObject lineEff;
    public void Awake()
    {
        tweenData = new UITweenData(transform);
        focusGoData = new UITweenData(focusCG.transform);
        iconTweenData = new UITweenData(iconGo.transform);
        scaleDataGo = new UITweenData(scaleGo.transform);
        upBaodianEff.SetActive(false);
        if (lineEff != null)
        {
            lineEff.SetActive(false);
        }
    }

    // 刷新当前控件
    public void Refresh()
    {
        Init(id);
    }

    public void Init(int id)
    {
        this.id = id;
        lockImg.gameObject.SetActive(SingletonBase<PlayerData>.Instance.RoleEffectLevel < this.id);

        iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,
             SingletonBase<RoleEffectData>.Instance.GetIconName(this.id));
        // One-based count of the furthest city reached, compared with the city level each node
        // requires.
        int cityIndex = SingletonBase<PlayerData>.Instance.MaxCityIndex + 1;
        normalCountTxt.text = SingletonBase<RoleEffectData>.Instance.GetAddValue(this.id).ToString();
        lockCountTxt.text = SingletonBase<RoleEffectData>.Instance.GetAddValue(this.id).ToString();
        focusCountTxt.text = SingletonBase<RoleEffectData>.Instance.GetAddValue(this.id).ToString();

        focusCG.gameObject.SetActive(false);
        lockImg.gameObject.SetActive(false);
        if (lineEff != null)
        {
            lineEff.SetActive(false);
        }
        normalGo.gameObject.SetActive(false);
        lockGo.gameObject.SetActive(false);
        focusGo.gameObject.SetActive(false);
        // Unlocked nodes show the link effect once the next node's required city is reached; with
        // RoleEffectLevel 3, node 2 links if GetCityLevel(3) is at most cityIndex.
        if (this.id <= SingletonBase<PlayerData>.Instance.RoleEffectLevel)
        {
            normalGo.gameObject.SetActive(true);
            if (lineEff != null && cityIndex >= SingletonBase<RoleEffectData>.Instance.GetCityLevel(this.id + 1))
            {
                lineEff.SetActive(true);
            }
        }
        else
        {
            // The node just above the current level is focused only if its city requirement is
            // met; otherwise it falls through to the locked state.
            if (this.id == SingletonBase<PlayerData>.Instance.RoleEffectLevel + 1
                && cityIndex >= SingletonBase<RoleEffectData>.Instance.GetCityLevel(this.id))
            {
                focusGo.gameObject.SetActive(true);
                focusCG.gameObject.SetActive(true);
                // The tween id string is the same for every item, so focusing one node stops any
                // pulse left on another.
                DG.Tweening.DOTween.Kill(nameof(RoleUpgradeItem) + "_focusGo");
                Sequence seq = DOTween.Sequence();
                seq.Append(focusGoData.transform.DOScale(focusGoData.GetOriScale(), .7f));
                seq.Append(focusGoData.transform.DOScale(focusGoData.GetOriScale() * 1.25f, .55f));
                // Loops forever between original and 1.25 times scale until killed by id.
                seq.SetLoops(-1).SetEase(Ease.InOutQuad).SetId(nameof(RoleUpgradeItem) + "_focusGo");
            }
            else
            {
                lockImg.gameObject.SetActive(true);
                lockGo.gameObject.SetActive(true);
            }
        }
    }

    public void ShowTween()
    {
        scaleDataGo.transform.localScale = Vector3.zero;
        // Grows the scale object from zero to the root transform's original scale with an
        // overshooting ease.
        scaleDataGo.transform.DOScale(tweenData.GetOriScale(), .38f).SetEase(Ease.InOutBack);
    }
    public void ShowUpEff()
    {
        upBaodianEff.SetActive(true);
        Invoke(nameof(HideUpEff), 1f);
        iconTweenData.transform.localPosition = iconTweenData.GetOriPos();
        Sequence seq = DOTween.Sequence();
        // The icon hops up 25, drops to 50 below its origin, then returns over 0.56 seconds in
        // total.
        seq.Append(iconTweenData.transform.DOLocalMoveY(iconTweenData.GetOriPos().y + 25, .1f).SetEase(Ease.OutQuad));
        seq.Append(iconTweenData.transform.DOLocalMoveY(iconTweenData.GetOriPos().y - 50, .21f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            int cityIndex = SingletonBase<PlayerData>.Instance.MaxCityIndex + 1;
            // The link check is repeated at the bottom of the hop so the link appears mid-bounce,
            // before Refresh runs.
            if (id <= SingletonBase<PlayerData>.Instance.RoleEffectLevel && lineEff != null && cityIndex >= SingletonBase<RoleEffectData>.Instance.GetCityLevel(id + 1))
            {
                lineEff.SetActive(true);
            }
        }));
        seq.Append(iconTweenData.transform.DOLocalMoveY(iconTweenData.GetOriPos().y, .25f).SetEase(Ease.InQuad));
        // Refresh at 0.4 seconds swaps in the new state while the icon is still returning.
        Invoke(nameof(Refresh), .4f);
    }
    public void ShowNextEff()
    {
        upBaodianEff.SetActive(true);
        Invoke(nameof(HideUpEff), 1f);
        Invoke(nameof(Refresh), .4f);
    }
    private void HideUpEff()
    {
        upBaodianEff.SetActive(false);
    }

}
