/*
 * Runs the role page. It keeps an ordered list of role ids whose first entry is the role on
 * display. It toggles the effect rows and the select, lock and equipped buttons for that role, and
 * slides the bottom panel to a height set by the role's effect count. Refresh rebuilds the order
 * from the selected role each time the page is shown, and the role buttons swap a role into the
 * front slot. SetData redraws the upgrade section and reruns whenever MaxCityIndex changes, and
 * selecting a role blocks UI input until the main page appears.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RolePage : BasePage
{
    /// <summary>
    /// Assigned in Init, so it is null until the page has been initialised.
    /// </summary>
    public static RolePage Instance;

    public List<RoleEffectItem> itemList = new List<RoleEffectItem>();

    public RectTransform rectTran;
    public RectTransform bgRectTran;
    public RectTransform itemRectTran;

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI tipText;

    public GameObject btnUpgrade;
    public GameObject lockContent;
    public GameObject btnSelect;
    public GameObject btnLock;
    public GameObject btnDown;

    public TextMeshProUGUI lockDescTxt;

    private UITweenData bottomGoData;

    private List<float> heightList = new List<float>() { 540, 600, 660 };
    private List<float> bgHeightList = new List<float>() { 180, 240, 340 };
    /// <summary>
    /// Entry 0 is the role on display; the rest fill the slots that Role2OnClick to Role5OnClick
    /// swap in.
    /// </summary>
    private List<int> roleIdList = new List<int>();
    /// <summary>
    /// Target y of the bottom panel by effect count: one effect gives -205, two give -110 and three
    /// give -10.
    /// </summary>
    private List<int> bottomGoPosY = new List<int> { -205, -110, -10 };
    public override void Init()
    {
        base.Init();
        Instance = this;

        bottomGoData = new UITweenData(rectTran.transform);
        SetData();
        SingletonBase<PlayerData>.Instance.MaxCityIndexChange += MaxCityIndexChangeEvent;

        lockDescTxt.text = $"修复{SingletonBase<CityInfoData>.Instance.GetName(3)}解锁角色觉醒";
    }

    private void OnEnable()
    {
        CollectInfoEvent.PageStart("RolePage");
    }

    private void OnDisable()
    {
        CollectInfoEvent.PageEnd("RolePage");
    }

    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Player);
        Refresh();
    }

    public void Refresh()
    {
        // The selected role comes first, then ids 1 to 5 in order without it; a CurRoleId of 3
        // gives [3, 1, 2, 4, 5].
        roleIdList.Clear();
        roleIdList.Add(SingletonBase<PlayerData>.Instance.CurRoleId);

        for (int i = 1; i < 6; i++)
        {
            if (SingletonBase<PlayerData>.Instance.CurRoleId != i)
            {
                roleIdList.Add(i);
            }
        }

        btnSelect.SetActive(false);
        btnLock.SetActive(false);
        btnDown.SetActive(true);

        SetData();

        // Drops the panel 600 below its home position so the tween below raises it into place.
        bottomGoData.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(bottomGoData.GetOriAnchorPos().x, bottomGoData.GetOriAnchorPos().y - 600);

        List<int> curIndexs = SingletonBase<ModelData>.Instance.GetRoleUpgradeType(roleIdList[0]);
        for (var i = 0; i < itemList.Count; i++)
        {
            itemList[i].gameObject.SetActive(false);
            // Deactivating first and then setting the wanted state makes every row pass through
            // inactive, even one that stays active.
            itemList[i].gameObject.SetActive(curIndexs.Contains(i));
        }

        // Before MaxCityIndex reaches 2, the panel stops at -140; after that, its height follows
        // the displayed role's upgrade count.
        if (SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 < 3)
        {
            ShortcutExtensions46.DOAnchorPosY(bottomGoData.transform.GetComponent<RectTransform>(), -140, 0.4f).SetEase(Ease.InOutBack);
        }
        else
        {
            ShortcutExtensions46.DOAnchorPosY(bottomGoData.transform.GetComponent<RectTransform>(), bottomGoPosY[curIndexs.Count - 1], 0.4f).SetEase(Ease.InOutBack);
        }
    }

    private void SetData()
    {
        bool isLock = !SingletonBase<PlayerData>.Instance.IsRoleUpgradeUnLock();
        levelText.gameObject.SetActive(!isLock);
        btnUpgrade.SetActive(!isLock);
        lockContent.SetActive(isLock);
        itemRectTran.gameObject.SetActive(!isLock);

        if (!isLock)
        {
            levelText.text = $"等级：{SingletonBase<PlayerData>.Instance.RoleEffectLevel}";

            // Init runs SetData before Refresh has filled roleIdList, so the effect rows are left
            // untouched on that first call.
            if (roleIdList.Count > 0)
            {
                var arr = SingletonBase<ModelData>.Instance.GetRoleEffectArr(roleIdList[0]);

                for (var i = 0; i < itemList.Count; i++)
                {
                    if (i < arr.Length)
                    {
                        itemList[i].gameObject.SetActive(true);
                        itemList[i].Init(arr[i]);
                    }
                    else
                    {
                        itemList[i].gameObject.SetActive(false);
                    }
                    itemList[i].Refresh();
                }
            }
        }
    }

    private void MaxCityIndexChangeEvent(int index)
    {
        SetData();
    }

    public void SelectOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.RoleSelect);
        // Input is blocked while the selection plays and restored by ShowMainPage after 0.467
        // seconds; Invoke finds that method by its name.
        SingletonBase<PlayerData>.Instance.CurRoleId = roleIdList[0];
        UIManager.Instance.SetGraphicRaycasterState(false);
        MonoSingletonBase<CharacterShowManager>.Instance.Select();
        Invoke("ShowMainPage", 0.467f);
    }

    private void ShowMainPage()
    {
        UIManager.Instance.SetGraphicRaycasterState(true);
        BottomPage.Instance.ShowMainPage();
    }

    public void RefreshRoleEffect()
    {
        var arr = SingletonBase<ModelData>.Instance.GetRoleEffectArr(roleIdList[0]);

        for (var i = 0; i < itemList.Count; i++)
        {
            if (i < arr.Length)
            {
                itemList[i].gameObject.SetActive(true);
                itemList[i].Init(arr[i]);
            }
            else
            {
                itemList[i].gameObject.SetActive(false);
            }
            itemList[i].Refresh();
        }
    }

    private void ReplaceRole(int roleIndex)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        // Swaps the tapped slot with slot 0: [3, 1, 2, 4, 5] with roleIndex 2 becomes [2, 1, 3, 4,
        // 5], so tapping the same button again swaps them back.
        int id = roleIdList[0];
        roleIdList[0] = roleIdList[roleIndex];
        roleIdList[roleIndex] = id;

        // Stops a slide still running from an earlier tap, so two sequences do not move the panel
        // at once.
        DOTween.Kill("BottomGoMoveSeq");

        SetData();

        if (roleIdList[0] == SingletonBase<PlayerData>.Instance.CurRoleId)
        {
            btnSelect.SetActive(false);
            btnLock.SetActive(false);
            btnDown.SetActive(true);
        }
        else
        {
            // Role id minus one is compared with MaxCityIndex: role 4 with a MaxCityIndex of 2
            // gives 3 > 2, so the role is locked.
            bool isLock = roleIdList[0] - 1 > SingletonBase<PlayerData>.Instance.MaxCityIndex;
            btnSelect.SetActive(!isLock);
            btnLock.SetActive(isLock);
            btnDown.SetActive(false);
            tipText.text = $"修复{SingletonBase<CityInfoData>.Instance.GetName(roleIdList[0])}解锁{SingletonBase<ModelData>.Instance.GetName(roleIdList[0])}";
        }

        var arr = SingletonBase<ModelData>.Instance.GetRoleEffectArr(roleIdList[0]);

        for (var i = 0; i < itemList.Count; i++)
        {
            if (i < arr.Length)
            {
                itemList[i].gameObject.SetActive(true);
                itemList[i].Init(arr[i]);
            }
            else
            {
                itemList[i].gameObject.SetActive(false);
            }
            itemList[i].Refresh();
        }

        var bottomRt = bottomGoData.transform.GetComponent<RectTransform>();

        // The panel drops 600 below home, then rises to the height for this role's effect count.
        if (SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 >= 3)
        {
            var seq = DOTween.Sequence();
            seq.Append(bottomRt.DOAnchorPosY(bottomGoData.GetOriAnchorPos().y - 600, 0.3f));
            seq.Append(bottomRt.DOAnchorPosY(bottomGoPosY[arr.Length - 1], 0.4f).SetEase(Ease.InOutBack));
            seq.SetId("BottomGoMoveSeq");
        }
    }

    /// <summary>
    /// The argument is a slot in roleIdList, not a role id.
    /// </summary>
    public void Role2OnClick()
    {
        ReplaceRole(1);
        MonoSingletonBase<CharacterShowManager>.Instance.ReplaceRole(1);
    }

    public void Role3OnClick()
    {
        ReplaceRole(2);
        MonoSingletonBase<CharacterShowManager>.Instance.ReplaceRole(2);
    }

    public void Role4OnClick()
    {
        ReplaceRole(3);
        MonoSingletonBase<CharacterShowManager>.Instance.ReplaceRole(3);
    }

    public void Role5OnClick()
    {
        ReplaceRole(4);
        MonoSingletonBase<CharacterShowManager>.Instance.ReplaceRole(4);
    }

    public void OnCityPageClick()
    {
        BottomPage.Instance.ShowCityPage(true);
    }

    public void UpgradeOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.RoleUpgradePanel);
        MonoSingletonBase<HandPanel>.Instance.Hide();
    }
}
