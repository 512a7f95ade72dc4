/*
 * Shows the reveal screen for a newly gained plane or wing. InitData raises that item's level by
 * one, fills the name and icon, loads the 3D preview and plays ShowTween, and Hide unloads the
 * preview. Init must run first because it records each animated transform's resting pose, and
 * ShowTween uses that pose as the target every tween returns to. The equipType stored by InitData
 * tells Hide which unload call to make.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EquipInfoPanel : BasePanel
{
    /// <summary>
    /// Set in Init; other code reaches the open panel through this static.
    /// </summary>
    public static EquipInfoPanel Instance;


    public TextMeshProUGUI nameText;
    public Image iconImage;

    public CanvasGroup BtnContinueCG;
    public GameObject titleEff;
    [Header("模型展示")]
    public ShowUIModel showUIModel;
    public RawImage modelImg;

    [Header("标题动效")]
    public Image bg_Y_R;
    UITweenData bg_Y_R_Data;
    public Image bg_Y_L;
    UITweenData bg_Y_L_Data;
    public Image bg_B_R;
    UITweenData bg_B_R_Data;
    public Image bg_B_L;
    UITweenData bg_B_L_Data;

    public Image titleImg;
    UITweenData titleImgData;
    /// <summary>
    /// Remembered from InitData so Hide knows which preview to unload; any type other than Plane or
    /// Wing unloads nothing.
    /// </summary>
    EquipPageType equipType;

    public override void Init()
    {
        base.Init();
        Instance = this;
        bg_Y_R_Data = new UITweenData(bg_Y_R.transform);
        bg_Y_L_Data = new UITweenData(bg_Y_L.transform);
        bg_B_R_Data = new UITweenData(bg_B_R.transform);
        bg_B_L_Data = new UITweenData(bg_B_L.transform);
        titleImgData = new UITweenData(titleImg.transform);

    }
    /// <summary>
    /// Each call grants the item by adding one level, so calling it twice for one reveal adds two
    /// levels.
    /// </summary>
    public void InitData(EquipPageType equipType, int index)
    {
        string imgName = "";
        this.equipType = equipType;
        if (equipType == EquipPageType.Plane)
        {
            SingletonBase<PlayerEquipData>.Instance.AddPlaneLevel(index, 1);
            nameText.text = SingletonBase<EquipPlaneData>.Instance.GetName(index);
            imgName = SingletonBase<EquipPlaneData>.Instance.GetImg(index);
            if (showUIModel != null)
            {
                showUIModel.LoadPlane(index);
            }
        }
        else
        {
            SingletonBase<PlayerEquipData>.Instance.AddWingLevel(index, 1);
            nameText.text = SingletonBase<EquipWingData>.Instance.GetName(index);
            imgName = SingletonBase<EquipWingData>.Instance.GetImg(index);
            if (showUIModel != null)
            {
                showUIModel.LoadWing(index, PanelType.EquipInfoPanel);
            }
        }

        // The event carries the display name just written to nameText, so the name lookup has to
        // come first.
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipCombine, new string[] { "Name", nameText.text });

        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, imgName);
        // Resizes the Image to the sprite's own pixel size, since icons differ in shape.
        iconImage.SetNativeSize();
        ShowTween();

    }

    /// <summary>
    /// The timeline is staggered from when the panel opens. The blue bars fade at 0.2s and 0.25s
    /// and slide in at 0.3s and 0.36s. The title starts at 0.45s, and the yellow bars follow at
    /// 0.55s and 0.65s. The continue button starts at 2.15s and is fully visible at 2.55s.
    /// </summary>
    void ShowTween()
    {
        var time = 0.2f;
        bg_Y_R.color = new Color(255, 255, 255, 0);
        bg_Y_L.color = new Color(255, 255, 255, 0);
        bg_B_R.color = new Color(255, 255, 255, 0);
        bg_B_L.color = new Color(255, 255, 255, 0);
        // Each bar starts transparent and 1000 units off to its own side, so it slides in from
        // that edge.
        bg_Y_R.transform.localPosition = new Vector2(bg_Y_R_Data.oriLocalPos.x + 1000, bg_Y_R_Data.oriLocalPos.y);
        bg_Y_L.transform.localPosition = new Vector2(bg_Y_L_Data.oriLocalPos.x - 1000, bg_Y_L_Data.oriLocalPos.y);
        bg_B_L.transform.localPosition = new Vector2(bg_B_L_Data.oriLocalPos.x - 1000, bg_B_L_Data.oriLocalPos.y);
        bg_B_R.transform.localPosition = new Vector2(bg_B_R_Data.oriLocalPos.x + 1000, bg_B_R_Data.oriLocalPos.y);
        bg_B_L.DOFade(1, 0.6f).SetDelay(time);
        bg_B_L.transform.DOLocalMoveX(bg_B_L_Data.oriLocalPos.x, 0.5f).SetDelay(time + 0.1f);
        bg_B_R.DOFade(1, 0.6f).SetDelay(time + 0.05f);
        bg_B_R.transform.DOLocalMoveX(bg_B_R_Data.oriLocalPos.x, 0.5f).SetDelay(time + 0.16f);

        time += 0.25f;

        // The title begins transparent, at three times its size and 80 units low. It then shrinks,
        // fades in and rises back to its resting pose all at once.
        titleImg.color = new Color(255, 255, 255, 0);
        titleImg.transform.localScale = Vector2.one * 3;
        titleImg.transform.localPosition = new Vector2(titleImgData.oriLocalPos.x, titleImgData.oriLocalPos.y - 80);
        // Hidden again on every reveal so the effect appears only after this playthrough's
        // landing.
        titleEff.gameObject.SetActive(false);
        titleImg.transform.DOScale(titleImgData.oriLocalScale, 0.4f).SetDelay(time).SetEase(Ease.InOutCirc);
        titleImg.DOFade(1, 0.55f).SetDelay(time);
        // The effect object is enabled only when the title lands.
        titleImg.transform.DOLocalMoveY(titleImgData.oriLocalPos.y, 0.35f).SetDelay(time).SetEase(Ease.InQuad).OnComplete(() =>
        {
            titleEff.gameObject.SetActive(true);
        });

        time += 0.1f;
        bg_Y_L.DOFade(1, 0.6f).SetDelay(time);
        bg_Y_L.transform.DOLocalMoveX(bg_Y_L_Data.oriLocalPos.x, 0.55f).SetDelay(time);

        time += 0.1f;
        bg_Y_R.DOFade(1, 0.6f).SetDelay(time);
        bg_Y_R.transform.DOLocalMoveX(bg_Y_R_Data.oriLocalPos.x, 0.55f).SetDelay(time);

        time += 1.5f;
        // Alpha is reset so a repeat showing does not start with the button already visible.
        BtnContinueCG.alpha = 0;
        BtnContinueCG.DOFade(1, 0.4f).SetDelay(time);


    }


    public void ContinueOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        OnCloseClick();
    }

    /// <summary>
    /// The preview is unloaded after base.Hide, and only when a preview component is assigned.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        if (showUIModel != null)
        {
            if (equipType == EquipPageType.Plane)
            {
                showUIModel.UnLoadPlane();
            }
            else if (equipType == EquipPageType.Wing)
            {
                showUIModel.UnLoadModel();
            }
        }
    }
}
