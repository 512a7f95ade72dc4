/*
 * Runs an equipment screen with a plane tab and a wing tab, each holding one item per data row.
 * Init must run before Show or ShowPage, because it creates the tween wrappers both of them use.
 * Init then resets the selected ids to the equipped ids, builds both item lists, opens the plane
 * tab and subscribes to change events: clip and jewel changes refresh every item, while level and
 * selection changes rebuild the effect area through SetEquipContent. SetEquipContent shows either
 * the effect panel or the unlock-hint panel, and it reads curPageType, which ShowPage sets, to
 * choose the hint text.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// Selects which tab and item list is active; GetCombieState, GetUpgradeState and GetHandBtn also
/// use it to pick a list, and any value other than Plane falls through to the wing list.
/// </summary>
public enum EquipPageType
{
    Plane,
    Wing
}
public class EquipPage : BasePage
{
    /// <summary>
    /// Set in Init rather than Awake, so it stays null until Init has run at least once.
    /// </summary>
    public static EquipPage Instance;
    public GameObject planeGO;
    public GameObject wingGO;
    public Image planeBtnImage;
    public Image wingBtnImage;
    public TextMeshProUGUI planeTitleText;
    public TextMeshProUGUI wingTitleText;
    public BasePage planePage;
    public BasePage wingPage;
    public RectTransform planeContainer;
    public RectTransform wingContainer;
    public TextMeshProUGUI equipEffectTitleTxt;//装备效果title
    public TextMeshProUGUI linkEffectTitleTxt;//羁绊效果title
    public TextMeshProUGUI equipEffectText1;//装备1效果
    public TextMeshProUGUI equipEffectText2;//装备2效果 
    public TextMeshProUGUI linkEffectText;//羁绊效果
    /// <summary>
    /// The capital N in these templates is swapped for the computed seconds by GetPlaneEffectDesc
    /// and GetWingEffectDesc. Replace changes every N, so N may appear only where the number goes.
    /// </summary>
    string planeEffectDesc = "磁铁、护盾道具效果 +N秒";
    string wingEffectDesc = "飞行、双倍货币道具效果 +N秒";
    /// <summary>
    /// Slot i holds the item created with id i + 1, which is why the id-based lookups below
    /// subtract 1.
    /// </summary>
    private List<PlaneItem> planeItems = new List<PlaneItem>();
    private List<WingItem> wingItems = new List<WingItem>();
    /// <summary>
    /// Holds Plane, the enum's first value, until ShowPage sets it; SetEquipContent, ShowTween and
    /// the tab scale tweens in Show all read it.
    /// </summary>
    private EquipPageType curPageType;
    public GameObject tapContent;
    /// <summary>
    /// Show moves or shrinks these transforms and then tweens them back to the stored oriLocalPos
    /// and oriLocalScale values.
    /// </summary>
    private UITweenData tapTweenData;
    private UITweenData planeTapData;
    private UITweenData wingTapData;
    public GameObject equipContent;
    public CanvasGroup equipContentCG;
    private UITweenData equipTweenData;
    public CanvasGroup equipTxtCG;
    private UITweenData equipTxtCGData;
    public Material fontBlueMat;
    public Material fontOrangeMat;
    public GameObject equipELContent;
    public CanvasGroup equipELContentCG;
    private UITweenData equipELTweenData;
    public CanvasGroup equipELTxtCG;
    public UITweenData equipELTxtCGData;
    public TextMeshProUGUI equipELInfoTxt;
    //追踪
    public GameObject planeTapRedDot, wingTapRedDot;
    private TrackPoint planePoint, wingPoint;
    private void Awake()
    {

    }
    void Start()
    {

    }
    /// <summary>
    /// Paired with OnDisable so each visible period of the page is reported as one start and one
    /// end under the same page name.
    /// </summary>
    private void OnEnable()
    {
        CollectInfoEvent.PageStart("EquipPage");
    }
    private void OnDisable()
    {
        CollectInfoEvent.PageEnd("EquipPage");
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        Instance = this;
        // Each tab's red dot is registered under its own TrackPointType, with BottomEquip passed
        // as the second type for both tabs.
        planePoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(planeTapRedDot, TrackPointType.EquipPlanePageTap, TrackPointType.BottomEquip);
        wingPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(wingTapRedDot, TrackPointType.EquipWingPageTap, TrackPointType.BottomEquip);

        tapTweenData = new UITweenData(tapContent.transform);
        equipTweenData = new UITweenData(equipContent.transform);

        planeTapData = new UITweenData(planeBtnImage.transform);
        wingTapData = new UITweenData(wingBtnImage.transform);

        equipTxtCGData = new UITweenData(equipTxtCG.transform);

        equipELTweenData = new UITweenData(equipELContent.transform);

        equipELTxtCGData = new UITweenData(equipELTxtCG.transform);

        // The selection has to match what is equipped before ShowPage and SetEquipContent run
        // below, because both read the selected ids.
        SingletonBase<PlayerEquipData>.Instance.SelectPlaneId = SingletonBase<PlayerEquipData>.Instance.PlaneId;
        SingletonBase<PlayerEquipData>.Instance.SelectWingId = SingletonBase<PlayerEquipData>.Instance.WingId;

        // ShowPage must come after the tab tween wrappers are created above, because it tweens
        // their transforms.
        planePage.Init();
        wingPage.Init();
        ShowPage(EquipPageType.Plane);
        InitPlaneContent();
        InitWingContent();
        SetEquipContent();
        // These handlers are added on every Init call and are never removed.
        // Calling Init more than once would add further duplicate handlers.
        SingletonBase<PlayerEquipData>.Instance.PlaneLevelChange += PlaneLevelChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.WingLevelChange += WingLevelChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectPlaneIdChange += SelectPlaneIdChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectWingIdChange += SelectWingIdChangeEvent;
        SingletonBase<PlayerData>.Instance.JewelChange += Instance_JewelChange;
        SingletonBase<PlayerEquipData>.Instance.PlaneClipChange += Instance_PlaneClipChange;
        SingletonBase<PlayerEquipData>.Instance.WingClipChange += Instance_WingClipChange;
    }

    /// <summary>
    /// The changed amount is ignored; every plane and wing item refreshes itself.
    /// </summary>
    private void Instance_WingClipChange(int obj)
    {
        Refresh();
    }

    private void Instance_PlaneClipChange(int obj)
    {
        Refresh();
    }

    private void Instance_JewelChange(int obj)
    {
        Refresh();
    }

    /// <summary>
    /// 初始化飞机
    /// </summary>
    public void InitPlaneContent()
    {
        // Clear only empties the list; it does not destroy item GameObjects already parented under
        // planeContainer.
        planeItems.Clear();
        int dataRow = SingletonBase<EquipPlaneData>.Instance.GetDataRow();
        for (int i = 0; i < dataRow; i++)
        {
            GameObject go = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("PlaneItem");
            go.transform.SetParent(planeContainer);
            go.transform.localScale = Vector3.one;
            PlaneItem item = go.GetComponent<PlaneItem>();
            // Ids are 1-based, so row 0 becomes item 1.
            item.Init(i + 1);
            planeItems.Add(item);
        }
        // Each item takes 324 units of width plus a 40-unit margin, at a fixed height of 600. For
        // example, 5 rows give a width of 324 * 5 + 40 = 1660.
        planeContainer.sizeDelta = new Vector2(324 * dataRow + 40, 600);
    }
    /// <summary>
    /// 刷新状态
    /// </summary>
    public void Refresh()
    {
        // Expects both lists to hold at least GetDataRow items. If the init methods have not run,
        // the indexing throws.
        int planeLen = SingletonBase<EquipPlaneData>.Instance.GetDataRow();
        for (int i = 0; i < planeLen; i++)
        {
            planeItems[i].Refresh();
        }
        int wingLen = SingletonBase<EquipWingData>.Instance.GetDataRow();
        for (int i = 0; i < wingLen; i++)
        {
            wingItems[i].Refresh();
        }
    }
    /// <summary>
    /// 初始化翅膀
    /// </summary>
    public void InitWingContent()
    {
        // Mirrors InitPlaneContent for wings: one WingItem per EquipWingData row, with ids
        // starting at 1 and the same width rule.
        wingItems.Clear();
        int dataRow = SingletonBase<EquipWingData>.Instance.GetDataRow();
        for (int i = 0; i < dataRow; i++)
        {
            GameObject go = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("WingItem");
            go.transform.SetParent(wingContainer);
            go.transform.localScale = Vector3.one;
            WingItem item = go.GetComponent<WingItem>();
            item.Init(i + 1);
            wingItems.Add(item);
        }
        wingContainer.sizeDelta = new Vector2(324 * dataRow + 40, 600);
    }
    #region 事件监听
    /// <summary>
    /// The index argument is ignored; any level or selection change rebuilds the whole effect area.
    /// </summary>
    private void PlaneLevelChangeEvent(int index)
    {
        SetEquipContent();
    }
    private void WingLevelChangeEvent(int index)
    {
        SetEquipContent();
    }
    private void SelectPlaneIdChangeEvent(int index)
    {
        SetEquipContent();
    }
    private void SelectWingIdChangeEvent(int index)
    {
        SetEquipContent();
    }
    #endregion 事件监听
    /// <summary>
    /// 获取当前合成按钮状态
    /// </summary>
    public bool GetCombieState(EquipPageType pageType, int id)
    {
        if (pageType == EquipPageType.Plane)
        {
            return planeItems[id - 1].GetCombieState();
        }
        else
        {
            return wingItems[id - 1].GetCombieState();
        }
    }

    /// <summary>
    /// 获取当前升级按钮状态
    /// </summary>
    public bool GetUpgradeState(EquipPageType pageType, int id)
    {
        if (pageType == EquipPageType.Plane)
        {
            return planeItems[id - 1].GetUpgradeState();
        }
        else
        {
            return wingItems[id - 1].GetUpgradeState();
        }
    }
    /// <summary>
    /// 返回需要点击的按钮
    /// </summary>
    /// <param name="isCombie"></param>
    /// <param name="pageType"></param>
    /// <returns></returns>
    public GameObject GetHandBtn(bool isCombie, EquipPageType pageType)
    {
        if (isCombie)
        {
            return GetCombieBtn(pageType);
        }
        else
        {
            return GetUpgradeBtn(pageType);
        }
    }

    /// <summary>
    /// 返回需要点击的合成按钮
    /// </summary>
    /// <returns></returns>
    private GameObject GetCombieBtn(EquipPageType pageType)
    {
        if (pageType == EquipPageType.Plane)
        {
            for (int i = 0; i < planeItems.Count; i++)
            {
                if (planeItems[i].GetCombieState())
                {
                    return planeItems[i].btnGet;
                }
            }
        }
        else
        {
            for (int i = 0; i < wingItems.Count; i++)
            {
                if (wingItems[i].GetCombieState())
                {
                    return wingItems[i].btnGet;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 返回需要点击的升级按钮
    /// </summary>
    /// <returns></returns>
    private GameObject GetUpgradeBtn(EquipPageType pageType)
    {
        if (pageType == EquipPageType.Plane)
        {
            for (int i = 0; i < planeItems.Count; i++)
            {
                if (planeItems[i].GetUpgradeState())
                {
                    return planeItems[i].btnUpgrade;
                }
            }
        }
        else
        {
            for (int i = 0; i < wingItems.Count; i++)
            {
                if (wingItems[i].GetUpgradeState())
                {
                    return wingItems[i].btnUpgrade;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 设置装备效果
    /// </summary>
    private void SetEquipContent()
    {
        equipEffectTitleTxt.text = "装备效果：";
        linkEffectTitleTxt.text = "羁绊效果：";
        bool showUnlockHint = false;
        if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId == 0
            && SingletonBase<PlayerEquipData>.Instance.SelectWingId == 0)
        {
            // With nothing selected the hint panel is always shown. It uses the name of city 2 and
            // a fixed info text instead of looking up data for an item.
            equipEffectTitleTxt.text = "获得条件：";
            equipEffectText1.gameObject.SetActive(true);
            equipEffectText1.text = string.Format("解锁{0}，拾取装备宝箱，打开宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(2));
            equipELInfoTxt.text = "升级<color=#fff95a>大都会</color>达到<color=#fff95a>3</color>次，解锁宝箱秘境，从宝箱秘境中拾取装备宝箱获得碎片合成";
            showUnlockHint = true;
            equipEffectText2.gameObject.SetActive(false);
            linkEffectText.text = "未激活";
            equipContent.gameObject.SetActive(!showUnlockHint);
            equipELContent.gameObject.SetActive(showUnlockHint);
            return;
        }
        else if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId != 0
            && SingletonBase<PlayerEquipData>.Instance.SelectWingId != 0)
        {
            // With both ids set, each slot shows either its effect or the not-collected text. The
            // hint panel opens only when the uncollected item belongs to the current tab. For
            // example, an uncollected plane viewed on the Wing tab keeps the effect panel open,
            // showing the not-collected text in slot 1.
            equipEffectText1.gameObject.SetActive(true);
            equipEffectText2.gameObject.SetActive(true);
            bool isActivityed = true;
            if (SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId) == -1)
            {
                equipEffectText1.text = "未收集该装备";
                isActivityed = false;
                if (curPageType == EquipPageType.Plane)
                {
                    ShowPlaneTxt();
                    showUnlockHint = true;
                }
            }
            else
            {
                equipEffectText1.text = GetPlaneEffectDesc();
            }
            if (SingletonBase<PlayerEquipData>.Instance.GetWingLevel(SingletonBase<PlayerEquipData>.Instance.SelectWingId) == -1)
            {
                equipEffectText2.text = "未收集该装备";
                // An uncollected wing hides slot 2 entirely. An uncollected plane, in contrast,
                // keeps slot 1 visible with its not-collected text.
                equipEffectText2.gameObject.SetActive(false);
                isActivityed = false;
                if (curPageType == EquipPageType.Wing)
                {
                    ShowWingTxt();
                    showUnlockHint = true;
                }
            }
            else
            {
                equipEffectText2.text = GetWingEffectDesc();
                equipEffectText2.gameObject.SetActive(true);
            }
            // The link effect is active only when both items are collected and the selected wing
            // is the one EquipPlaneData pairs with the selected plane. For example, if GetWingId
            // returns 2 and SelectWingId is 2, N in the link text becomes GetLinkEffectValue for
            // that plane.
            int wingId = SingletonBase<EquipPlaneData>.Instance.GetWingId(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId);
            if (isActivityed && SingletonBase<PlayerEquipData>.Instance.SelectWingId == wingId)
            {
                int value = SingletonBase<EquipPlaneData>.Instance.GetLinkEffectValue(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId);
                linkEffectText.text = SingletonBase<EquipPlaneData>.Instance.GetLinkEffect(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId).Replace("N", value.ToString());
            }
            else
            {
                linkEffectText.text = "未激活";
            }
            equipContent.gameObject.SetActive(!showUnlockHint);
            equipELContent.gameObject.SetActive(showUnlockHint);
            return;
        }
        else if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId == 0
            && SingletonBase<PlayerEquipData>.Instance.SelectWingId != 0
            && SingletonBase<PlayerEquipData>.Instance.GetWingLevel(SingletonBase<PlayerEquipData>.Instance.SelectWingId) != -1)
        {
            // Reached only when no plane is selected and the selected wing is collected. The wing
            // effect goes into slot 1, slot 2 is emptied, and the visibility of both text objects
            // is left as earlier calls set it.
            equipEffectText1.text = GetWingEffectDesc();
            equipEffectText2.text = "";
            linkEffectText.text = "未激活";
            equipContent.gameObject.SetActive(!showUnlockHint);
            equipELContent.gameObject.SetActive(showUnlockHint);
            return;
        }
        else
        {
            // Remaining cases: a plane is selected with no wing, or an uncollected wing is
            // selected with no plane. Only slot 1 is used.
            equipEffectText1.gameObject.SetActive(true);
            equipEffectText2.gameObject.SetActive(false);
            linkEffectText.text = "未激活";

            if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId != 0)
            {
                // An uncollected plane switches the title to the acquisition condition and writes
                // its own unlock hint, whichever tab is current.
                if (SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId) == -1)
                {
                    equipEffectTitleTxt.text = "获得条件：";
                    equipEffectText1.text = string.Format("解锁{0}，拾取装备宝箱，打开宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(2));
                    ShowPlaneTxt();
                    showUnlockHint = true;
                }
                else
                {
                    equipEffectText1.text = GetPlaneEffectDesc();
                }
            }
            else if (SingletonBase<PlayerEquipData>.Instance.GetWingLevel(SingletonBase<PlayerEquipData>.Instance.SelectWingId) == -1)
            {
                // No ShowWingTxt call is made here; the wing hint text is written below, and only
                // while the Wing tab is current.
                equipEffectTitleTxt.text = "获得条件：";
                equipEffectText1.text = string.Format("解锁{0}，拾取装备宝箱，打开宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(2));
                showUnlockHint = true;
            }
            else
            {
                equipEffectText1.text = GetWingEffectDesc();
            }

            // The info text is chosen by the current tab even if the hint panel stays hidden. When
            // that tab's id is 0, the text uses the unlock city and count of item 1. When the
            // selected item is uncollected, it uses that item's own data.
            if (curPageType == EquipPageType.Plane)
            {
                if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId == 0)
                {
                    equipELInfoTxt.text = string.Format("升级<color=#fff95a>{0}</color>达到<color=#fff95a>{1}</color>次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(SingletonBase<EquipPlaneData>.Instance.GetUnLockCity(1)), SingletonBase<EquipPlaneData>.Instance.GetUnLockCount(1));
                }
                else if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId != 0
                     && SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId) == -1)
                {
                    ShowPlaneTxt();
                }

            }
            else if (curPageType == EquipPageType.Wing)
            {
                if (SingletonBase<PlayerEquipData>.Instance.SelectWingId == 0)
                {
                    equipELInfoTxt.text = string.Format("升级<color=#fff95a>{0}</color>达到<color=#fff95a>{1}</color>次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(SingletonBase<EquipWingData>.Instance.GetUnLockCity(1)), SingletonBase<EquipWingData>.Instance.GetUnLockCount(1));
                }
                else if (SingletonBase<PlayerEquipData>.Instance.SelectWingId != 0
                && SingletonBase<PlayerEquipData>.Instance.GetWingLevel(SingletonBase<PlayerEquipData>.Instance.SelectWingId) == -1)
                {
                    ShowWingTxt();
                }
            }
            equipContent.gameObject.SetActive(!showUnlockHint);
            equipELContent.gameObject.SetActive(showUnlockHint);
        }
    }
    /// <summary>
    /// Fills the hint with the selected wing's unlock city name and its required upgrade count.
    /// </summary>
    private void ShowWingTxt()
    {
        equipELInfoTxt.text = string.Format("升级<color=#fff95a>{0}</color>达到<color=#fff95a>{1}</color>次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(SingletonBase<EquipWingData>.Instance.GetUnLockCity(SingletonBase<PlayerEquipData>.Instance.SelectWingId)), SingletonBase<EquipWingData>.Instance.GetUnLockCount(SingletonBase<PlayerEquipData>.Instance.SelectWingId));
    }
    /// <summary>
    /// Same as ShowWingTxt, but it uses the selected plane's unlock data.
    /// </summary>
    private void ShowPlaneTxt()
    {
        equipELInfoTxt.text = string.Format("升级<color=#fff95a>{0}</color>达到<color=#fff95a>{1}</color>次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(SingletonBase<EquipPlaneData>.Instance.GetUnLockCity(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId)), SingletonBase<EquipPlaneData>.Instance.GetUnLockCount(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId));
    }
    /// <summary>
    /// 返回飞机装备描述
    /// </summary>
    /// <returns></returns>
    private string GetPlaneEffectDesc()
    {
        // Seconds shown = base value + level * per-level increase. For example, a base of 3, an
        // increase of 1 and level 2 give 3 + 2 * 1 = 5, so the text reads "+5秒". At level 0 only
        // the base value is shown.
        int dataLevel = SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId);
        int valuePro = SingletonBase<EquipPlaneData>.Instance.GetPropValue(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId) + dataLevel * SingletonBase<EquipPlaneData>.Instance.GetPropUp(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId);
        return planeEffectDesc.Replace("N", valuePro.ToString());
    }
    /// <summary>
    /// 返回翅膀装备描述
    /// </summary>
    /// <returns></returns>
    private string GetWingEffectDesc()
    {
        // Same formula as the plane version, but it uses the wing's level and the EquipWingData
        // values.
        int dataLevel = SingletonBase<PlayerEquipData>.Instance.GetWingLevel(SingletonBase<PlayerEquipData>.Instance.SelectWingId);
        int valuePro = SingletonBase<EquipWingData>.Instance.GetPropValue(SingletonBase<PlayerEquipData>.Instance.SelectWingId) + dataLevel * SingletonBase<EquipWingData>.Instance.GetPropUp(SingletonBase<PlayerEquipData>.Instance.SelectWingId);
        return wingEffectDesc.Replace("N", valuePro.ToString());
    }
    /// <summary>
    /// Resets the selection to the equipped items each time the page is shown. The panel animated
    /// below is whichever one was left active by the last SetEquipContent or ShowPage run.
    /// </summary>
    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Equip);
        SingletonBase<PlayerEquipData>.Instance.SelectPlaneId = SingletonBase<PlayerEquipData>.Instance.PlaneId;
        SingletonBase<PlayerEquipData>.Instance.SelectWingId = SingletonBase<PlayerEquipData>.Instance.WingId;


        if (equipELContent.gameObject.activeSelf)
        {
            // The panel fades in over 0.15s after 0.4s, and its text fades in over 0.2s after
            // 0.51s, so the text appears after the frame.
            equipELContentCG.alpha = 0;
            equipELContentCG.DOFade(1, 0.15f).SetDelay(0.4f);

            equipELTxtCG.alpha = 0;
            equipELTxtCG.DOFade(1, 0.2f).SetDelay(0.51f);

            // Assigning a Vector2 sets the z scale to 0. Y springs back over 0.1s from 0.4s, then
            // X from 0.48s over 0.23s, so the panel grows tall first and then widens.
            equipELTweenData.transform.localScale = new Vector2(0.08f, 0.2f);
            equipELTweenData.transform.DOScaleY(equipELTweenData.oriLocalScale.y, 0.1f).SetDelay(0.4f).SetEase(Ease.OutBack);
            equipELTweenData.transform.DOScaleX(equipELTweenData.oriLocalScale.x, 0.23f).SetDelay(0.48f).SetEase(Ease.OutElastic);
        }
        // Same entry animation as above, applied to the effect panel when that panel is the active
        // one.
        if (equipContent.gameObject.activeSelf)
        {
            equipContentCG.alpha = 0;
            equipContentCG.DOFade(1, 0.15f).SetDelay(0.4f);

            equipTxtCG.alpha = 0;
            equipTxtCG.DOFade(1, 0.2f).SetDelay(0.51f);

            equipTweenData.transform.localScale = new Vector2(0.08f, 0.2f);
            equipTweenData.transform.DOScaleY(equipTweenData.oriLocalScale.y, 0.1f).SetDelay(0.4f).SetEase(Ease.OutBack);
            equipTweenData.transform.DOScaleX(equipTweenData.oriLocalScale.x, 0.23f).SetDelay(0.48f).SetEase(Ease.OutElastic);
        }

        // The tab bar starts 155 units below its stored position and slides up over 0.15s after a
        // 0.15s delay.
        tapTweenData.transform.localPosition = new Vector2(tapTweenData.oriLocalPos.x, tapTweenData.oriLocalPos.y - 155);
        tapTweenData.transform.DOLocalMoveY(tapTweenData.oriLocalPos.y, 0.15f).SetDelay(0.15f);

        planeTapData.transform.localPosition = new Vector2(planeTapData.oriLocalPos.x, planeTapData.oriLocalPos.y - 155);
        wingTapData.transform.localPosition = new Vector2(wingTapData.oriLocalPos.x, wingTapData.oriLocalPos.y - 155);

        // The plane tab starts at 0.15s and the wing tab at 0.32s, so the two tabs enter one after
        // the other.
        Sequence sequencePlaneOfPos = DOTween.Sequence();
        sequencePlaneOfPos.Append(planeTapData.transform.DOLocalMoveY(planeTapData.oriLocalPos.y, 0.15f));
        sequencePlaneOfPos.SetDelay(0.15f);

        Sequence sequencePlaneOfScale = DOTween.Sequence();
        // Each tab stretches to 1.25 times its height over 0.13s, then settles to full height if
        // it is the current tab, or to 0.93 if not. These are the same sizes ShowPage uses.
        sequencePlaneOfScale.Append(planeTapData.transform.DOScaleY(planeTapData.oriLocalScale.y * 1.25f, 0.13f));
        sequencePlaneOfScale.Append(planeTapData.transform.DOScaleY(curPageType == EquipPageType.Plane ? planeTapData.oriLocalScale.y : planeTapData.oriLocalScale.y * 0.93f, 0.13f));
        sequencePlaneOfScale.SetDelay(0.15f);

        Sequence sequenceWingOfPos = DOTween.Sequence();
        sequenceWingOfPos.Append(wingTapData.transform.DOLocalMoveY(wingTapData.oriLocalPos.y, 0.15f));
        sequenceWingOfPos.SetDelay(0.32f);
        Sequence sequenceWingOfScale = DOTween.Sequence();
        sequenceWingOfScale.Append(wingTapData.transform.DOScaleY(wingTapData.oriLocalScale.y * 1.25f, 0.13f));
        sequenceWingOfScale.Append(wingTapData.transform.DOScaleY(curPageType == EquipPageType.Wing ? wingTapData.oriLocalScale.y : wingTapData.oriLocalScale.y * 0.93f, 0.13f));
        sequenceWingOfScale.SetDelay(0.32f);
        ShowTween();
    }
    /// <summary>
    /// Only the current tab's items animate, each delayed by i * 0.15s. For example, the fourth
    /// item (i = 3) starts at 0.45s.
    /// </summary>
    private void ShowTween()
    {
        switch (curPageType)
        {
            case EquipPageType.Plane:
                for (int i = 0; i < planeItems.Count; i++)
                {
                    planeItems[i].transform.GetComponent<PlaneItem>().EnterTween(i * 0.15f);
                }
                break;
            case EquipPageType.Wing:
                for (int i = 0; i < wingItems.Count; i++)
                {
                    wingItems[i].transform.GetComponent<WingItem>().EnterTween(i * 0.15f);
                }
                break;
        }
    }


    /// <summary>
    /// Plays the click sound, switches to the plane tab and replays the entry animation of its
    /// items.
    /// </summary>
    public void PlaneOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        ShowPage(EquipPageType.Plane);
        ShowTween();
    }

    public void WingOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        ShowPage(EquipPageType.Wing);
        ShowTween();
    }
    /// <summary>
    /// Sets the shared tab state, swaps which tab carries which sprite, resizes the tabs and then
    /// updates the hint text. SetEquipContent is called only when the selected item is uncollected
    /// or both ids are set. If the tab's id is 0, only the text is rewritten, and panel visibility
    /// stays as it was.
    /// </summary>
    public void ShowPage(EquipPageType pageType )
    {
        curPageType = pageType;
        planeGO.SetActive(curPageType == EquipPageType.Plane);
        wingGO.SetActive(curPageType == EquipPageType.Wing);
        string stripName = curPageType == EquipPageType.Plane ? "bg-cj-bq-huang" : "bg-cj-bq-lan";
        planeBtnImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, stripName);
        stripName = curPageType == EquipPageType.Wing ? "bg-cj-bq-huang" : "bg-cj-bq-lan";
        wingBtnImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, stripName);

        // Stops any running button tween first, so it does not compete with the DOScale calls
        // below.
        planeTapData.transform.GetComponent<UIButtomTween>().ClearTween();
        wingTapData.transform.GetComponent<UIButtomTween>().ClearTween();
        switch (pageType)
        {
            case EquipPageType.Plane:
                planeTapData.transform.DOScale(planeTapData.oriLocalScale, 0.1f);
                wingTapData.transform.DOScale(wingTapData.oriLocalScale * 0.93f, 0.1f);
                // Each child must be named TitleText and carry a TextMeshProUGUI. A new material
                // copy is assigned on every tab switch.
                planeTapData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = new Material(fontOrangeMat);
                wingTapData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = new Material(fontBlueMat);

                break;
            case EquipPageType.Wing:
                planeTapData.transform.DOScale(planeTapData.oriLocalScale * 0.93f, 0.1f);
                wingTapData.transform.DOScale(wingTapData.oriLocalScale, 0.1f);
                wingTapData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = new Material(fontOrangeMat);
                planeTapData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = new Material(fontBlueMat);
                break;
        }
        if (curPageType == EquipPageType.Plane)
        {
            // An empty selection on this tab writes item 1's unlock hint directly, without calling
            // SetEquipContent.
            if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId == 0)
            {
                equipELInfoTxt.text = string.Format("升级<color=#fff95a>{0}</color>达到<color=#fff95a>{1}</color>次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(SingletonBase<EquipPlaneData>.Instance.GetUnLockCity(1)), SingletonBase<EquipPlaneData>.Instance.GetUnLockCount(1));
            }
            else if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId != 0 && SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(SingletonBase<PlayerEquipData>.Instance.SelectPlaneId) == -1)
            {
                SetEquipContent();
            }
            else if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId != 0
                && SingletonBase<PlayerEquipData>.Instance.SelectWingId != 0)
            {
                SetEquipContent();
            }
        }
        else if (curPageType == EquipPageType.Wing)
        {
            // Same decision as the plane case, but it reads the wing selection and the
            // EquipWingData unlock data.
            if (SingletonBase<PlayerEquipData>.Instance.SelectWingId == 0)
            {
                equipELInfoTxt.text = string.Format("升级<color=#fff95a>{0}</color>达到<color=#fff95a>{1}</color>次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成", SingletonBase<CityInfoData>.Instance.GetName(SingletonBase<EquipWingData>.Instance.GetUnLockCity(1)), SingletonBase<EquipWingData>.Instance.GetUnLockCount(1));
            }
            else if (SingletonBase<PlayerEquipData>.Instance.SelectWingId != 0
            && SingletonBase<PlayerEquipData>.Instance.GetWingLevel(SingletonBase<PlayerEquipData>.Instance.SelectWingId) == -1)
            {
                SetEquipContent();
            }
            else if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId != 0
                && SingletonBase<PlayerEquipData>.Instance.SelectWingId != 0)
            {
                SetEquipContent();
            }
        }

    }
}
