/*
 * Plays the unlock presentation for the next city's character. Show loads that character's name
 * sprite and model for MaxCityIndex + 1, turns scene fog off, and stages DOTween animations on a
 * growing delay so the title, name and continue button appear in turn. Hide turns fog back on, and
 * 0.3 seconds later GetNewEquipClip grants a reward that depends on that next city number and
 * opens RewardPanel. Init must run before Show, because Show reads the UITweenData values captured
 * there.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewRolePanel : BasePanel
{
    public Image titleBg;
    /// <summary>
    /// Holds the transform together with its original local scale and position, which the Show
    /// animations use as targets.
    /// </summary>
    UITweenData titleBgData;

    public Image titleImg;
    UITweenData titleImgData;

    public GameObject titleEff;
    
    public Image nameImg;
    UITweenData nameImgData;

    public Image nameBg;
    UITweenData nameBgData;

    public CanvasGroup continueBtnCG;

    public ShowUIModel showUIModel;

    public override void Init()
    {
        base.Init();
        // Captured once here; every later Show animates back to these stored values.
        titleBgData = new UITweenData(titleBg.transform);
        titleImgData = new UITweenData(titleImg.transform);
        nameImgData = new UITweenData(nameImg.transform);
        nameBgData = new UITweenData(nameBg.transform);
    }

    public override void Show()
    {
        base.Show();

        RenderSettings.fog = false;

        nameImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,SingletonBase<ModelData>.Instance.GetNameImg(SingletonBase<PlayerData>.Instance.MaxCityIndex + 1));
        nameImg.SetNativeSize();

        if (showUIModel != null)
        {
            showUIModel.LoadModel(SingletonBase<PlayerData>.Instance.MaxCityIndex + 1,PanelType.NewRolePanel);
        }

        // Running delay schedule: title background at 0.35 s, title image at 0.5 s, name
        // background move at 1.15 s (fade at 1.23 s, width at 1.3 s), name image at 1.3 s,
        // continue button at 2.1 s.
        float delay = 0.35f;

        titleEff.gameObject.SetActive(false);

        titleBg.color = new Color(255, 25, 255, 0.35f);
        // Y scale starts at zero so the background opens vertically to full height; the title
        // effect is enabled only when that scale finishes.
        titleBg.transform.localScale = new Vector2(1, 0);
        titleBg.transform.DOScale(new Vector2(1, 1), 0.3f).SetEase(Ease.InQuad).SetDelay(delay).OnComplete(() =>
        {
            titleEff.gameObject.SetActive(true);
        });

        titleBg.DOFade(1, 0.28f).SetDelay(delay);

        delay += 0.15f;

        titleImgData.transform.localScale = Vector2.zero;
        titleImgData.transform.DOScale(titleImgData.oriLocalScale, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);

        delay += 0.65f;

        nameBg.color = new Color(255, 255, 255, 0);
        nameBg.DOFade(1, 0.3f).SetDelay(delay + 0.08f);
        
        // Name background rises from 100 units below its original position, while the name image
        // below drops from 100 units above.
        nameBgData.transform.localPosition = new Vector2(nameBgData.oriLocalPos.x, nameBgData.oriLocalPos.y - 100);
        nameBgData.transform.DOLocalMoveY(nameBgData.oriLocalPos.y, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);
        
        // Starts at 30% of its original width and widens back to the original scale.
        nameBg.transform.localScale = new Vector2(nameBgData.oriLocalScale.x*0.3f, nameBgData.oriLocalScale.y);
        nameBg.transform.DOScale(new Vector2(nameBgData.oriLocalScale.x, nameBgData.oriLocalScale.y),0.3f).SetEase(Ease.InOutBack).SetDelay(delay + 0.15f);
        
        delay += 0.15f;
        
        nameImg.color = new Color(255, 255, 255, 0);
        nameImg.DOFade(1, 0.3f).SetDelay(delay);
        
        nameImgData.transform.localPosition = new Vector2(nameImgData.oriLocalPos.x, nameImgData.oriLocalPos.y + 100);
        nameImgData.transform.DOLocalMoveY(nameImgData.oriLocalPos.y, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);

        delay += 0.8f;

        continueBtnCG.alpha = 0;
        continueBtnCG.DOFade(1, 0.4f).SetDelay(delay);

        AudioManager.Instance.PlaySound(SoundName.NewRole);
    }

    public override void Hide()
    {
        base.Hide();

        RenderSettings.fog = true;

        // Invoked by method name, so renaming GetNewEquipClip would silently stop the reward; it
        // runs 0.3 s after hiding starts.
        Invoke("GetNewEquipClip", 0.3f);
    }

    public void GetNewEquipClip()
    {
        // Same next-city number that Show used. For example, MaxCityIndex 1 gives 2, which grants
        // one plane clip and one wing clip. Only cases 2 and 3 grant anything; any other value
        // does nothing.
        int newCityIndex = SingletonBase<PlayerData>.Instance.MaxCityIndex + 1;
        switch (newCityIndex)
        {
            case 2:
                SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Plane_Clip_3_1, 1);
                SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Wing_Clip_2_1, 1);
                RewardPanel.Instance.InitData(new int[] { (int)PropType.Plane_Clip_3_1, (int)PropType.Wing_Clip_2_1 }, new int[] { 1, 1 });
                UIManager.Instance.ShowPanel(PanelType.RewardPanel, () =>
                {
                    // This guide step waits for RewardPanel's completion callback and opens only
                    // while IsRolePageChange is set.
                    if (SingletonBase<PlayerGuideData>.Instance.IsRolePageChange)
                    {
                        GuidePanel.Instance.Show(GuideStep.EnterRolePage);
                    }
                });
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUnitGet, new string[]{ "type", "基地升级赠送" });
                break;
            case 3:
                SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Capsule, 1);
                RewardPanel.Instance.InitData((int)PropType.Capsule, 1);
                UIManager.Instance.ShowPanel(PanelType.RewardPanel);
                // Unlike case 2, this guide opens right away instead of waiting for RewardPanel to
                // finish.
                if (SingletonBase<PlayerGuideData>.Instance.IsRoleUpgrade)
                {
                    GuidePanel.Instance.Show(GuideStep.RoleUpRewardTip);
                }
                break;
        }
    }
}
