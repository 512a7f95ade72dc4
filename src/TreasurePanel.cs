using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The details of the chest chosen in a home-screen slot, with the action its state allows: start
/// the unlock timer, open it at once while the timer runs, or buy a chest for an empty slot. Each
/// action has a jewel button and an ad button; TreasureMgr's flags say which one shows.
/// </summary>
public class TreasurePanel : BasePanel
{
    public static TreasurePanel Instance;

    public TextMeshProUGUI nameTxt;
    public Image treasureImg;
    /// <summary>
    /// The unlock duration, or the count-down while the timer runs.
    /// </summary>
    public TextMeshProUGUI timeTxt;

    public GameObject unlockBtn;
    public GameObject adUnlockBtn;

    public GameObject openBtn;
    public GameObject adOpenBtn;
    public TextMeshProUGUI openCostTxt;

    public GameObject buyBtn;
    public GameObject adBuyBtn;
    public TextMeshProUGUI buyCostTxt;

    private TreasureDataInfo treasureDataInfo;
    private TreasureSettingStruct settingStruct;

    public override void Init()
    {
        base.Init();
        Instance = this;
        MonoSingletonBase<TreasureMgr>.Instance.refreshTreasureDataInfo += Instance_RefreshTreasureDataInfo;
    }

    public override void Show()
    {
        base.Show();
        treasureDataInfo = MonoSingletonBase<TreasureMgr>.Instance.GetSelectedTreasure();
        Refresh();
        // 宝箱引导：进入解锁这一步
        if (SingletonBase<PlayerGuideData>.Instance.IsUnlockTreasure)
        {
            MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.UnlockTreasure);
        }
    }

    /// <summary>
    /// Follows state changes of the chest on show, e.g. the timer ending or an ad unlock arriving.
    /// </summary>
    private void Instance_RefreshTreasureDataInfo(TreasureDataInfo info)
    {
        if (gameObject.activeSelf && info == treasureDataInfo)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        settingStruct = TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId);
        TreasureState state = treasureDataInfo.state;

        nameTxt.text = settingStruct.treasureName;
        treasureImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, settingStruct.treasureIcon);
        treasureImg.SetNativeSize();
        timeTxt.text = state == TreasureState.RemianingTime ? treasureDataInfo.GetCountDownTimeStr() : settingStruct.GetUnlockTime();
        openCostTxt.text = settingStruct.openNowCost.ToString();
        buyCostTxt.text = settingStruct.buyCost.ToString();

        unlockBtn.SetActive(state == TreasureState.UnLock && !treasureDataInfo.unlockAd);
        adUnlockBtn.SetActive(state == TreasureState.UnLock && treasureDataInfo.unlockAd);
        openBtn.SetActive(state == TreasureState.RemianingTime && !treasureDataInfo.getAd);
        adOpenBtn.SetActive(state == TreasureState.RemianingTime && treasureDataInfo.getAd);
        buyBtn.SetActive(state == TreasureState.Buy && !treasureDataInfo.buyAd);
        adBuyBtn.SetActive(state == TreasureState.Buy && treasureDataInfo.buyAd);
    }

    private void LateUpdate()
    {
        if (treasureDataInfo != null && treasureDataInfo.state == TreasureState.RemianingTime)
        {
            timeTxt.text = treasureDataInfo.GetCountDownTimeStr();
        }
    }

    /// <summary>
    /// Starts the timer; the panel stays open and turns to the open-now buttons.
    /// </summary>
    public void OnUnlockClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        MonoSingletonBase<TreasureMgr>.Instance.OnUnlockClick(treasureDataInfo, (isSuccess) =>
        {
            Refresh();
        });
    }

    /// <summary>
    /// Closes once the chest is open; with too few jewels TreasureMgr shows the tips and the panel
    /// stays.
    /// </summary>
    public void OnOpenClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        MonoSingletonBase<TreasureMgr>.Instance.OnOpenClick(treasureDataInfo, (isSuccess, isOpen) =>
        {
            if (isSuccess)
            {
                OnCloseClick();
            }
        });
    }

    public void OnBuyClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        MonoSingletonBase<TreasureMgr>.Instance.OnBuyClick(treasureDataInfo, (isSuccess) =>
        {
            if (isSuccess)
            {
                OnCloseClick();
            }
        });
    }
}
