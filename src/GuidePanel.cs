/*
 * Runs the step-by-step tutorial overlay: each GuideStep turns on its own highlight object, an
 * optional text bubble and an animated finger, and the matching click handler hides it and often
 * shows the next step. Show also advances a numeric step counter; the first time a counter value
 * is reached, it sends analytics events and records that number as finished in PlayerGuideData.
 * Show and Hide share CurGuideStep. Update only listens to touch while CurGuideStep is one of the
 * four swipe steps. It hides that step once MouseInput reports the expected direction, and three
 * steps are shown from coroutines after a short delay with UI raycasting switched off.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// 引导界面
/// </summary>
public class GuidePanel : MonoSingletonBase<GuidePanel>
{
    /// <summary>
    /// Dimming backdrop that most Show branches turn on; Hide always turns it off, whichever step
    /// is being hidden.
    /// </summary>
    public GameObject BgImage;
    /// <summary>
    /// 首次进入游戏【点击屏幕开始游戏】的引导
    /// </summary>
    public GameObject FirstEnterStartGameGo;
    /// <summary>
    /// 游戏中操作的UI显示（上）
    /// </summary>
    public GameObject GameUpOperationObj;
    /// <summary>
    /// 游戏中操作的UI显示（下）
    /// </summary>
    public GameObject GameDownOperationObj;
    /// <summary>
    /// 游戏中操作的UI显示（左）
    /// </summary>
    public GameObject GameLeftOperationObj;
    /// <summary>
    /// 游戏中操作的UI显示（右）
    /// </summary>
    public GameObject GameRightOperationObj;
    /// <summary>
    /// 游戏中的任务追踪开始UI显示
    /// </summary>
    public GameObject GameStartOperationObj;
    /// <summary>
    /// 进入【宝箱界面】的引导
    /// </summary>
    public GameObject EnterTreasureObj;
    /// <summary>
    /// 【点击宝箱】的引导
    /// </summary>
    public GameObject UnlockTreasureObj;
    /// <summary>
    /// 【点击开启】的引导
    /// </summary>
    public GameObject OpenTreasureObj;
    /// <summary>
    /// 进入【城市】界面的引导
    /// </summary>
    public GameObject EnterCityPageObj;
    /// <summary>
    /// 进入【城市升级】的引导
    /// </summary>
    public GameObject CityPageUpgradeObj;
    /// <summary>
    /// 进入【主界面】的引导
    /// </summary>
    public GameObject EnterMainPageObj;
    /// <summary>
    /// 进入【开始】的引导
    /// </summary>
    public GameObject MainPageStartObj;
    /// <summary>
    /// 进入【任务】的引导
    /// </summary>
    public GameObject EnterTaskPageObj;
    /// <summary>
    /// 【领取】的引导
    /// </summary>
    public GameObject TaskPageGetObj;
    /// <summary>
    /// 手指动画
    /// </summary>
    public FingerAnimation fingerAnimation;
    /// <summary>
    /// 进入角色页
    /// </summary>
    public GameObject EnterRolePageObj;
    /// <summary>
    /// 角色页中切换角色
    /// </summary>
    public GameObject ChangeRoleObj;
    /// <summary>
    /// 点击选择切换角色
    /// </summary>
    public GameObject ChangrRoleSelectObj;
    /// <summary>
    /// 进入装备界面的引导
    /// </summary>
    public GameObject EnterEquipPageObj;
    /// <summary>
    /// 装备说明
    /// </summary>
    public GameObject EquipTips;
    /// <summary>
    /// 装备操作
    /// </summary>
    public GameObject EquipItem;
    /// <summary>
    /// 【大都会】升级完成
    /// </summary>
    public GameObject CityUpgradeFinishObj;
    /// <summary>
    /// 第一次游戏结算页面
    /// </summary>
    public GameObject FirstEnterScorePanelObj;
    /// <summary>
    /// 第二次游戏结算页面
    /// </summary>
    public GameObject SecondEnterScorePanelObj;
    /// <summary>
    /// 采集怪物时
    /// </summary>
    public GameObject HitMonsterTipObj;
    /// <summary>
    /// 觉醒道具
    /// </summary>
    public GameObject RoleUpRewardTip;
    /// <summary>
    /// 进入角色页觉醒
    /// </summary>
    public GameObject RoleUpEnterRolePage;
    /// <summary>
    /// 进入角色页觉醒界面
    /// </summary>
    public GameObject EnterRoleUpPanel;
    /// <summary>
    /// 觉醒按钮
    /// </summary>
    public GameObject RoleUp;
    /// <summary>
    /// 觉醒等级
    /// </summary>
    public GameObject RoleLevelTip;
    /// <summary>
    /// 觉醒返回按钮
    /// </summary>
    public GameObject RoleUpBack;
    /// <summary>
    /// 觉醒奖励tips
    /// </summary>
    public GameObject RoleUpTip;
    /// <summary>
    /// 引导类文字显示
    /// </summary>
    public GameObject GuideTxtGo;
    /// <summary>
    /// 引导类型文字
    /// </summary>
    public TextMeshProUGUI tipsTxt;
    /// <summary>
    /// Optional; SetShowTips loads model 1 into it only when it is assigned, but shows modelImg
    /// either way.
    /// </summary>
    public GuideShowUIModel showUIModel;
    /// <summary>
    /// Turned on by SetShowTips; neither HideTips nor Hide turns it off again.
    /// </summary>
    public RawImage modelImg;

    /// <summary>
    /// Numeric tutorial position, separate from the GuideStep enum. Show records the current value
    /// and then adds one, so consecutive Show calls use consecutive numbers unless a branch resets
    /// it.
    /// </summary>
    private int guideStepCount = 1;
    /// <summary>
    /// Step whose overlay is open, or GuideStep.Null after Hide; Update reads it every frame to
    /// decide whether to watch for a swipe.
    /// </summary>
    private GuideStep curGuideStep;

    /// <summary>
    /// Swipe direction the open step expects; Update sets it before comparing with MouseInput's
    /// result.
    /// </summary>
    private PlayerInputType guideInputType;

    public delegate void OnGuideStepChange(GuideStep guideStep);
    public event OnGuideStepChange onGuideStepChange;

    /// <summary>
    /// Keeps the panel inactive until the first Show call activates it.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills and places the text bubble. pos is assigned to the world-space transform.position, so
    /// Vector3.zero places the bubble at the world origin, not at the panel's centre.
    /// </summary>
    private void SetShowTips(string tipsStr, Vector3 pos)
    {
        if (showUIModel != null)
        {
           showUIModel.LoadModel(1, PanelType.GuidePanel);
        }
        modelImg.gameObject.SetActive(true);
        tipsTxt.text = tipsStr;
        GuideTxtGo.SetActive(true);
        GuideTxtGo.transform.position = pos;
    }

    /// <summary>
    /// Hides only the text bubble; modelImg and the finger are left as they are.
    /// </summary>
    private void HideTips()
    {
        GuideTxtGo.SetActive(false);
    }

    /// <summary>
    /// True once guide number 21 is recorded as finished. Counting from EnterCityPage (19) and
    /// CityPageUpgrade (20), 21 is the number the next Show records, which is CityUpgradeFinish
    /// when it comes straight after.
    /// </summary>
    public bool CanShowUpCityTips()
    {
        return PlayerGuideData.Instance.IsFinishGuideStep(21);
    }

    /// <summary>
    /// Activates the panel, shows the overlay for one step, then records and reports the current
    /// GuideStepCount. Show does not hide the previous step's objects, so callers run Hide first.
    /// </summary>
    public void Show(GuideStep step)
    {
        // Set before any branch runs so that, for the four swipe steps, Update starts matching
        // input from the next frame.
        CurGuideStep = step;
        gameObject.SetActive(true);
        // Cleared at the start of each call so the bubble appears only for steps that call
        // SetShowTips.
        GuideTxtGo.SetActive(false);
        // Puts the finger back under the panel root. Branches that do not reparent it again, such
        // as RoleUpRewardTip, therefore use offsets relative to this panel.
        fingerAnimation.transform.SetParent(transform);

        Vector3 pos;
        Vector3 targetPos;
        switch (step)
        {
            case GuideStep.FirstEnterStartGame:
                FirstEnterStartGameGo.SetActive(true);
                BgImage.SetActive(true);
                SetShowTips("欢迎来到跑酷世界，我们先熟悉一下基本操作", Vector3.zero);
                break;
            case GuideStep.GameStartOperation:
                // Activates no overlay object of its own. It plays the start pop-up on the game UI
                // and starts IEHide by name, which closes this step after 1.5 seconds.
                GameUIPanel.Instance.PlayTipsAnim(PopTipsType.Start);
                StartCoroutine("IEHide");
                break;
            case GuideStep.GameUpOperation:
                GameUpOperationObj.SetActive(true);
                // The finger slides from y -125 up to y 65 in the panel's local space to mimic an
                // upward swipe; the other three swipe steps use the same pattern along their own
                // axis.
                fingerAnimation.InitInfo(new Vector3(34, -125), new Vector3(34, 65), 1, Vector3.zero);
                fingerAnimation.Show();
                // The bubble text depends on the counter, not on the enum. After
                // FirstEnterStartGame records 1 and adds one, a GameUpOperation shown next sees 2.
                // A GameUpOperation seen at count 11 gets the second text, and any other count
                // gets no bubble.
                if (GuideStepCount == 2)
                {
                    SetShowTips("试试按照操作提示，避开障碍物吧", new Vector3(0, -450, 0));
                }
                else if (GuideStepCount == 11)
                {
                    SetShowTips("往上跳跃，再往下滑可以发出威力强大的冲击波！", new Vector3(0, -450, 0));
                }
                break;
            case GuideStep.GameDownOperation:
                GameDownOperationObj.SetActive(true);
                fingerAnimation.InitInfo(new Vector3(34, 45), new Vector3(34, -135), 1, Vector3.zero);
                fingerAnimation.Show();
                break;
            case GuideStep.GameLeftOperation:
                GameLeftOperationObj.SetActive(true);
                fingerAnimation.InitInfo(new Vector3(110, -38), new Vector3(-70, -38), 1, Vector3.zero);
                fingerAnimation.Show();
                break;
            case GuideStep.GameRightOperation:
                GameRightOperationObj.SetActive(true);
                fingerAnimation.InitInfo(new Vector3(-55, -38), new Vector3(135, -38), 1, Vector3.zero);
                fingerAnimation.Show();
                break;
            case GuideStep.HitMonsterTip:
                HitMonsterTipObj.SetActive(true);
                SetShowTips("不要害怕怪物，让我们一拳打飞他！", new Vector3(0, -450, 0));
                break;
            case GuideStep.FirstEnterScorePanel:
                FirstEnterScorePanelObj.SetActive(true);
                BgImage.SetActive(true);
                SetShowTips("第一次就能跑到那么远，真厉害！让我们回去基地先吧", new Vector3(0, 127, 0));
                break;
            case GuideStep.SecondEnterScorePanel:
                SecondEnterScorePanelObj.SetActive(true);
                BgImage.SetActive(true);
                SetShowTips("这次成绩超棒的！好像有新的任务完成了呢", new Vector3(0, 127, 0));
                break;
            //-------------------章节三
            case GuideStep.EnterTreasure:
                // Starts a block of counter numbers. Without other Show calls in between, the
                // sequence is EnterTreasure 16, UnlockTreasure 17 and OpenTreasure 18.
                GuideStepCount = 16;
                BgImage.SetActive(true);
                EnterTreasureObj.SetActive(true);
                fingerAnimation.transform.SetParent(EnterTreasureObj.transform);
                // Uses the three-argument InitInfo overload, with one point instead of a start and
                // an end point.
                fingerAnimation.InitInfo(new Vector3(30, -30), 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("击败一定数量小怪后，可以获得宝箱哦，现在我们来打开宝箱看看里面有什么宝物", Vector2.zero);
                break;
            case GuideStep.UnlockTreasure:
                BgImage.SetActive(true);
                UnlockTreasureObj.SetActive(true);
                // Unlike most branches, these two treasure steps read the child's world position
                // while the finger stays parented to the panel root.
                Vector3 unlockPos = UnlockTreasureObj.transform.GetChild(0).position;
                pos = unlockPos + new Vector3(70, -120);
                targetPos = unlockPos + new Vector3(170, -220);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                break;
            case GuideStep.OpenTreasure:
                BgImage.SetActive(true);
                OpenTreasureObj.SetActive(true);
                Vector3 openPos = OpenTreasureObj.transform.GetChild(0).position;
                pos = openPos + new Vector3(70, -120);
                targetPos = openPos + new Vector3(170, -220);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("宝箱本来需要等待一会儿才能打开，但这次我们先试试立刻打开！", Vector2.zero);
                break;
            case GuideStep.EnterCityPage:
                // Resets the block to 19, so the sequence is EnterCityPage 19, CityPageUpgrade 20,
                // CityUpgradeFinish 21, EnterMainPage 22 and MainPageStart 23 when shown in that
                // order.
                GuideStepCount = 19;
                BgImage.SetActive(true);
                EnterCityPageObj.SetActive(true);
                fingerAnimation.transform.SetParent(EnterCityPageObj.transform);
                // Local position, because the finger is now a child of EnterCityPageObj and the
                // offsets must be in that object's space. Example: a child at (0,-400) gives a
                // start at (50,-250) and an end at (150,-120).
                Vector3 cityPagePos = EnterCityPageObj.transform.GetChild(0).localPosition;
                pos = cityPagePos + new Vector3(50, 150);
                targetPos = cityPagePos + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                SetShowTips("获得了能量币了呢，现在我们可以修复被破坏的城市了，点击城市界面", Vector2.zero);
                break;
            case GuideStep.CityPageUpgrade:
                BgImage.SetActive(true);
                CityPageUpgradeObj.SetActive(true);
                // The finger is reparented three levels deep, and the button is that parent's
                // first child, so both points stay relative to the button's container.
                fingerAnimation.transform.SetParent(CityPageUpgradeObj.transform.GetChild(0).GetChild(0));
                Vector3 NormalPos = CityPageUpgradeObj.transform.GetChild(0).GetChild(0).GetChild(0).localPosition;
                pos = NormalPos + new Vector3(50, -80);
                targetPos = NormalPos + new Vector3(150, -180);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("我们来试试修复这一个建筑物吧", Vector2.zero);
                break;
            case GuideStep.CityUpgradeFinish:
                BgImage.SetActive(true);
                CityUpgradeFinishObj.SetActive(true);
                fingerAnimation.transform.SetParent(CityUpgradeFinishObj.transform.GetChild(0).GetChild(0));
                // A zero base means the offsets are measured from the origin of the new parent,
                // and Vector2.zero widens to a Vector3 with z 0.
                Vector3 finishPos = Vector2.zero;
                pos = finishPos + new Vector3(50, -80);
                targetPos = finishPos + new Vector3(150, -180);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("修复建筑物后，我们会获得更高的积分；并且修复整个城市后，会解锁下一个角色和城市哦", Vector2.zero);

                // Finds two children by the exact names MultiText and CountText under the first
                // grandchild. Transform.Find returns null when a name is missing, so renaming
                // either child makes GetComponent throw here.
                TextMeshProUGUI multiTxt = CityUpgradeFinishObj.transform.GetChild(0).GetChild(0).Find("MultiText").GetComponent<TextMeshProUGUI>();
                // Shows the multiplier with an x prefix, for example x3 when ScoreMultiple is 3.
                multiTxt.text = "x" + PlayerData.Instance.ScoreMultiple;
                TextMeshProUGUI scoreTxt = CityUpgradeFinishObj.transform.GetChild(0).GetChild(0).Find("CountText").GetComponent<TextMeshProUGUI>();
                scoreTxt.text = PlayerData.Instance.ScoreRecord.ToString();
                break;
            case GuideStep.EnterMainPage:
                BgImage.SetActive(true);
                EnterMainPageObj.SetActive(true);
                fingerAnimation.transform.SetParent(EnterMainPageObj.transform);
                Vector3 mainPagePos = EnterMainPageObj.transform.GetChild(0).localPosition;
                pos = mainPagePos + new Vector3(50, 150);
                targetPos = mainPagePos + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                break;
            case GuideStep.MainPageStart:
                BgImage.SetActive(true);
                MainPageStartObj.SetActive(true);
                fingerAnimation.transform.SetParent(MainPageStartObj.transform);
                Vector3 startPos = MainPageStartObj.transform.GetChild(0).localPosition;
                pos = startPos + new Vector3(50, -60);
                targetPos = startPos + new Vector3(150, -160);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("点击这里可以再次进入跑酷世界中，让我们再获得更多能量币吧！", Vector2.zero);
                break;
            //--------------------章节四
            case GuideStep.EnterTaskPage:
                // Resets the block to 25: EnterTaskPage records 25 and TaskPageGet records 26,
                // which sends event_9.
                GuideStepCount = 25;
                BgImage.SetActive(true);
                EnterTaskPageObj.SetActive(true);
                fingerAnimation.transform.SetParent(EnterTaskPageObj.transform);
                Vector3 taskPagePos = EnterTaskPageObj.transform.GetChild(0).localPosition;
                pos = taskPagePos + new Vector3(50, 150);
                targetPos = taskPagePos + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                SetShowTips("快看！这里有任务奖励可以领取了", Vector2.zero);
                break;
            case GuideStep.TaskPageGet:
                BgImage.SetActive(true);
                TaskPageGetObj.SetActive(true);
                // The finger goes under the third-level child, and the button is the fourth-level
                // child below it, so any change to this hierarchy depth moves or breaks the guide.
                fingerAnimation.transform.SetParent(TaskPageGetObj.transform.GetChild(0).GetChild(0).GetChild(0));
                Vector3 getPos = TaskPageGetObj.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).localPosition;
                pos = getPos + new Vector3(50, -80);
                targetPos = getPos + new Vector3(150, -180);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("恭喜你！你完成了第一个挑战任务，来领取奖励吧", Vector2.zero);
                break;

            case GuideStep.EnterRolePage:
                // Resets to 30: EnterRolePage 30, ChangeRole 31 and ChangeRoleSelect 32 when shown
                // in order.
                GuideStepCount = 30;
                BgImage.SetActive(true);
                EnterRolePageObj.SetActive(true);
                fingerAnimation.transform.SetParent(EnterRolePageObj.transform);
                Vector3 rolePagePos = EnterRolePageObj.transform.GetChild(0).localPosition;
                pos = rolePagePos + new Vector3(50, 150);
                targetPos = rolePagePos + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                SetShowTips("完整修复大都会获得新角色，快来切换新角色吧。", Vector2.zero);
                break;

            // Uses the second child (index 1) as the anchor and, unlike its neighbours, turns on
            // no backdrop.
            case GuideStep.ChangeRole:
                ChangeRoleObj.SetActive(true);
                fingerAnimation.transform.SetParent(ChangeRoleObj.transform);
                Vector3 changePos = ChangeRoleObj.transform.GetChild(1).localPosition;
                pos = changePos + new Vector3(20, -20);
                targetPos = changePos + new Vector3(120, -120);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                break;
            case GuideStep.ChangeRoleSelect:
                BgImage.SetActive(true);
                ChangrRoleSelectObj.SetActive(true);
                fingerAnimation.transform.SetParent(ChangrRoleSelectObj.transform);
                Vector3 roleSelectPos = ChangrRoleSelectObj.transform.GetChild(0).localPosition;
                pos = roleSelectPos + new Vector3(50, -50);
                targetPos = roleSelectPos + new Vector3(150, -150);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                break;
            //-------------章节五
            case GuideStep.EnterEquipPage:
                // Resets to 27, which is below the role block's 30: EnterEquipPage 27 (sends
                // event_10), EquipTips 28 and EquipItem 29.
                GuideStepCount = 27;
                BgImage.SetActive(true);
                EnterEquipPageObj.SetActive(true);
                fingerAnimation.transform.SetParent(EnterEquipPageObj.transform);
                Vector3 equipPagePos = EnterEquipPageObj.transform.GetChild(0).localPosition;
                pos = equipPagePos + new Vector3(-150, 250);
                targetPos = equipPagePos + new Vector3(-50, 150);
                // The offsets put the start point up and to the left of the button, the reverse of
                // the pattern used by the bottom-bar steps.
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, -170));
                fingerAnimation.Show();
                break;
            case GuideStep.EquipTips:
                BgImage.SetActive(true);
                EquipTips.SetActive(true);
                fingerAnimation.transform.SetParent(EquipTips.transform.GetChild(0).GetChild(0));
                Vector3 tipsPos = Vector2.zero;
                pos = tipsPos + new Vector3(50, -50);
                targetPos = tipsPos + new Vector3(150, -150);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("升级大都会达到3次，解锁宝箱秘境，从奖励空间中拾取装备宝箱获得碎片合成。", new Vector3(0, -450, 0));
                break;
            case GuideStep.EquipItem:
                BgImage.SetActive(true);
                EquipItem.SetActive(true);
                fingerAnimation.transform.SetParent(EquipItem.transform);
                Vector3 upPos = EquipItem.transform.GetChild(0).localPosition;
                pos = upPos + new Vector3(-300, -50);
                targetPos = upPos + new Vector3(-200, -150);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("集齐装备碎片后即可合成解锁装备。", new Vector3(0, 50, 0));
                break;
            //-------------章节六
            case GuideStep.RoleUpRewardTip:
                // Resets to 33. In order, RoleUpRewardTip 33, RoleUpEnterRolePage 34,
                // EnterRoleUpPanel 35, RoleUp 36, RoleLevelTip 37, RoleUpBack 38 and RoleUpTip 39.
                // No reparenting happens here, so the offsets are from the panel root.
                GuideStepCount = 33;
                RoleUpRewardTip.SetActive(true);
                Vector3 roleUpRewardPos = Vector3.zero;
                pos = roleUpRewardPos + new Vector3(50, -50);
                targetPos = roleUpRewardPos + new Vector3(150, -150);
                fingerAnimation.InitInfo(pos, targetPos, 1, Vector3.zero);
                fingerAnimation.Show();
                SetShowTips("我们获得了一个觉醒胶囊！", new Vector3(0, -450, 0));
                break;
            case GuideStep.RoleUpEnterRolePage:
                RoleUpEnterRolePage.SetActive(true);
                BgImage.SetActive(true);
                fingerAnimation.transform.SetParent(RoleUpEnterRolePage.transform);
                // The finger is parented to RoleUpEnterRolePage, but its offsets come from
                // EnterRolePageObj's first child. Moving that child in EnterRolePageObj therefore
                // also moves this finger.
                Vector3 rolePagePos2 = EnterRolePageObj.transform.GetChild(0).localPosition;
                pos = rolePagePos2 + new Vector3(50, 150);
                targetPos = rolePagePos2 + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                SetShowTips("终于可以觉醒超人了，快来试试！", Vector2.zero);
                break;
            case GuideStep.EnterRoleUpPanel:
                EnterRoleUpPanel.SetActive(true);
                BgImage.SetActive(true);
                fingerAnimation.transform.SetParent(EnterRoleUpPanel.transform.GetChild(0).GetChild(0).GetChild(0));
                Vector3 roleUpPanelPos = Vector2.zero;
                pos = roleUpPanelPos + new Vector3(50, 150);
                targetPos = roleUpPanelPos + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                break;
            case GuideStep.RoleUp:
                RoleUp.SetActive(true);
                BgImage.SetActive(true);
                fingerAnimation.transform.SetParent(RoleUp.transform.GetChild(0).GetChild(0));
                Vector3 roleUpPos = Vector2.zero;
                pos = roleUpPos + new Vector3(50, 60);
                targetPos = roleUpPos + new Vector3(150, 180);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                SetShowTips("点下这个按钮完成超人觉醒，给超人带来巨大的能量和效果！", Vector2.zero);
                break;
            case GuideStep.RoleLevelTip:
                RoleLevelTip.SetActive(true);
                BgImage.SetActive(true);
                SetShowTips("超人需要多次觉醒，觉醒的等级加成所有超人通用！", Vector2.zero);
                break;
            case GuideStep.RoleUpBack:
                RoleUpBack.SetActive(true);
                BgImage.SetActive(true);
                fingerAnimation.transform.SetParent(RoleUpBack.transform.GetChild(0));
                Vector3 roleUpBackPos = Vector2.zero;
                // The start and end points run from lower right (250,-200) towards upper left
                // (150,-50), relative to RoleUpBack's first child.
                pos = roleUpBackPos + new Vector3(250, -200);
                targetPos = roleUpBackPos + new Vector3(150, -50);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 0));
                fingerAnimation.Show();
                SetShowTips("每个超人的都有特殊的觉醒效果，快来看看吧！", Vector2.zero);
                break;
            case GuideStep.RoleUpTip:
                RoleUpTip.SetActive(true);
                BgImage.SetActive(true);
                fingerAnimation.transform.SetParent(RoleUpTip.transform.GetChild(1));
                Vector3 roleUpTipPos = Vector2.zero;
                pos = roleUpTipPos + new Vector3(50, 150);
                targetPos = roleUpTipPos + new Vector3(150, 280);
                fingerAnimation.InitInfo(pos, targetPos, 1, new Vector3(0, 0, 120));
                fingerAnimation.Show();
                SetShowTips("这里是超人的具体觉醒属性，觉醒等级越高，属性越强。快去收集更多的觉醒胶囊帮超人觉醒吧！", Vector2.zero);
                break;
        }

        // Re-showing the first step always restarts numbering at 1, whatever value the counter had
        // reached.
        if (step == GuideStep.FirstEnterStartGame)
            GuideStepCount = 1;
        // Reporting and recording happen only the first time a number is reached. If
        // PlayerGuideData already lists the number, the overlay still shows but no events are
        // sent.
        if (!PlayerGuideData.Instance.IsFinishGuideStep(GuideStepCount))
        {
            // Sends a Guide event whose Name value is the text GuideInfoData returns for this
            // number.
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Guide, new string[] { "Name", GuideInfoData.Instance.GetGuideInfo(GuideStepCount) });

            // Only these nine numbers send the extra ReYun track event, with event_2 through
            // event_10 mapped to 1, 14, 15, 16, 20, 22, 24, 26 and 27. Every other number sends
            // only the Guide event.
            switch (GuideStepCount)
            {
                case 1:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_2.ToString() });
                    break;
                case 14:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_3.ToString() });
                    break;
                case 15:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_4.ToString() });
                    break;
                case 16:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_5.ToString() });
                    break;
                case 20:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_6.ToString() });
                    break;
                case 22:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_7.ToString() });
                    break;
                case 24:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_8.ToString() });
                    break;
                case 26:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_9.ToString() });
                    break;
                case 27:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ReYun, new string[] { "TrackType", CollectInfoEvent.TrackType.event_10.ToString() });
                    break;
            }
            // Recorded after the events, so a number that is already finished never sends either
            // event again.
            PlayerGuideData.Instance.AddFinishGuideStep(GuideStepCount);
        }

        // Runs even when the number was already finished, so the next Show always uses the
        // following number unless its branch resets it.
        GuideStepCount++;
    }

    /// <summary>
    /// 延时自动执行开始游戏
    /// </summary>
    IEnumerator IEHide()
    {
        // Saves guide progress and gives back-navigation and touch control to the player, turning
        // guided input off, before the 1.5-second wait that ends the GameStartOperation step.
        PlayerGuideData.Instance.SaveData();
        UIManager.Instance.isCanBack = true;
        PlayerController.Instance.playerInputController.isCanTouch = true;
        PlayerController.Instance.playerInputController.isGuidePlayerInput = false;
        yield return new WaitForSeconds(1.5f);
        Hide(GuideStep.GameStartOperation);
    }

    /// <summary>
    /// Turns off the object for the given step, then the shared text, backdrop and finger. A step
    /// with no case here, GuideStep.Null included, still gets the shared cleanup.
    /// </summary>
    public void Hide(GuideStep step)
    {
        switch (step)
        {
            case GuideStep.FirstEnterStartGame:
                FirstEnterStartGameGo.SetActive(false);
                break;
            case GuideStep.GameStartOperation:
                GameStartOperationObj.SetActive(false);
                break;
            case GuideStep.GameUpOperation:
                GameUpOperationObj.SetActive(false);
                break;
            case GuideStep.GameDownOperation:
                GameDownOperationObj.SetActive(false);
                break;
            case GuideStep.GameLeftOperation:
                GameLeftOperationObj.SetActive(false);
                break;
            case GuideStep.GameRightOperation:
                GameRightOperationObj.SetActive(false);
                break;
            case GuideStep.HitMonsterTip:
                HitMonsterTipObj.SetActive(false);
                break;
            case GuideStep.FirstEnterScorePanel:
                FirstEnterScorePanelObj.SetActive(false);
                break;
            //---------章节三
            case GuideStep.EnterTreasure:
                EnterTreasureObj.SetActive(false);
                break;
            case GuideStep.UnlockTreasure:
                UnlockTreasureObj.SetActive(false);
                break;
            case GuideStep.OpenTreasure:
                OpenTreasureObj.SetActive(false);
                break;
            case GuideStep.EnterCityPage:
                EnterCityPageObj.SetActive(false);
                break;
            case GuideStep.CityPageUpgrade:
                CityPageUpgradeObj.SetActive(false);
                break;
            case GuideStep.CityUpgradeFinish:
                CityUpgradeFinishObj.SetActive(false);
                break;
            case GuideStep.EnterMainPage:
                EnterMainPageObj.SetActive(false);
                break;
            case GuideStep.MainPageStart:
                MainPageStartObj.SetActive(false);
                break;
            case GuideStep.SecondEnterScorePanel:
                SecondEnterScorePanelObj.SetActive(false);
                break;
            //------------章节四
            case GuideStep.EnterTaskPage:
                EnterTaskPageObj.SetActive(false);
                break;
            case GuideStep.TaskPageGet:
                TaskPageGetObj.SetActive(false);
                break;

            case GuideStep.EnterRolePage:
                EnterRolePageObj.SetActive(false);
                break;
            case GuideStep.ChangeRole:
                ChangeRoleObj.SetActive(false);
                break;
            case GuideStep.ChangeRoleSelect:
                ChangrRoleSelectObj.SetActive(false);
                break;
            //-----------章节五
            case GuideStep.EnterEquipPage:
                EnterEquipPageObj.SetActive(false);
                break;
            case GuideStep.EquipTips:
                EquipTips.SetActive(false);
                break;
            case GuideStep.EquipItem:
                EquipItem.SetActive(false);
                break;
            case GuideStep.RoleUpRewardTip:
                RoleUpRewardTip.SetActive(false);
                break;
            //--------章节六
            case GuideStep.RoleUpEnterRolePage:
                RoleUpEnterRolePage.SetActive(false);
                break;
            case GuideStep.EnterRoleUpPanel:
                EnterRoleUpPanel.SetActive(false);
                break;
            case GuideStep.RoleLevelTip:
                RoleLevelTip.SetActive(false);
                break;
            case GuideStep.RoleUp:
                RoleUp.SetActive(false);
                break;
            case GuideStep.RoleUpBack:
                RoleUpBack.SetActive(false);
                break;
            case GuideStep.RoleUpTip:
                RoleUpTip.SetActive(false);
                break;
        }

        // Shared cleanup runs for every step, so a step that never turned on the backdrop or
        // bubble is unaffected.
        HideTips();
        BgImage.SetActive(false);
        fingerAnimation.Hide();

        // Clearing the step stops Update from matching swipes until the next Show.
        CurGuideStep = GuideStep.Null;
    }
    /// <summary>
    /// 遇到怪物时
    /// </summary>
    public void OnHitMonsterTipClick()
    {
        // Restores normal time scale and unpauses before hiding, so the run resumes as the tip
        // closes.
        GameTime.Instance.TimeScale = 1;
        GameData.Instance.IsPause = false;
        Hide(GuideStep.HitMonsterTip);
    }
    /// <summary>
    /// 第一次点击开始
    /// </summary>
    public void OnFirstEnterStartGameClick()
    {
        // Same resume sequence as the monster tip, here for the opening tap-to-start overlay.
        GameTime.Instance.TimeScale = 1;
        GameData.Instance.IsPause = false;
        Hide(GuideStep.FirstEnterStartGame);
    }

    /// <summary>
    /// 点击第一次游戏结束返回主界面
    /// </summary>
    public void OnFirstEnterScorClick()
    {
        // The flag is cleared before returning home, then the overlay is swapped for the
        // EnterTreasure step.
        PlayerGuideData.Instance.IsFirstEnterGame = false;
        ScorePanel.Instance.HomeOnClick();
        Hide(GuideStep.FirstEnterScorePanel);
        // Shown after HomeOnClick so the finger targets the home screen's treasure entry.
        Show(GuideStep.EnterTreasure);
    }
    /// <summary>
    /// 点击返回主界面
    /// </summary>
    public void OnSecondEnterScorePanelClick()
    {
        // Same pattern as the first score screen, but it leads to the task chapter instead of the
        // treasure chapter.
        PlayerGuideData.Instance.IsMainPageStart = false;
        Hide(GuideStep.SecondEnterScorePanel);
        ScorePanel.Instance.HomeOnClick();
        Show(GuideStep.EnterTaskPage);
    }

    /// <summary>
    /// 点击宝箱
    /// </summary>
    public void EnterTreasureOnClick()
    {
        Hide(GuideStep.EnterTreasure);
        // Acts on the first box slot only; boxItems must hold at least one item, or the index
        // throws.
        TreasureBox.Instance.boxItems[0].OnTreasureClick();
    }

    /// <summary>
    /// 解锁
    /// </summary>
    public void UnlockTreasureOnClick()
    {
        // Hides first, performs the unlock, clears the flag, then chains straight into the
        // OpenTreasure step.
        Hide(GuideStep.UnlockTreasure);
        TreasurePanel.Instance.OnUnlockClick();
        PlayerGuideData.Instance.IsUnlockTreasure = false;
        Show(GuideStep.OpenTreasure);
    }

    /// <summary>
    /// 开启
    /// </summary>
    public void OpenTreasureOnClick()
    {
        // Ends the treasure chapter in this handler; no next step is shown here.
        Hide(GuideStep.OpenTreasure);
        TreasurePanel.Instance.OnOpenClick();
        PlayerGuideData.Instance.IsOpenTreasure = false;
    }
    public void EnterCityPageOnClick()
    {
        // Switches to the city page, then shows the upgrade step 0.7 seconds later with raycasting
        // off, so no UI click gets through while the city page appears.
        Hide(GuideStep.EnterCityPage);
        BottomPage.Instance.CityPageOnClick();
        // 城市面板界面延时出现
        StartCoroutine("IECityPageUpgrade");
        // Disabled after the coroutine starts. IECityPageUpgrade turns it back on only after its
        // delay.
        UIManager.Instance.SetGraphicRaycasterState(false);
    }

    IEnumerator IECityPageUpgrade()
    {
        // The delay is 0.7 seconds. Show must come before raycasting is re-enabled, so the first
        // clickable frame already has the guide overlay in place.
        yield return new WaitForSeconds(0.7f);
        Show(GuideStep.CityPageUpgrade);
        UIManager.Instance.SetGraphicRaycasterState(true);
    }

    /// <summary>
    /// 【大都会】升级完成点击
    /// </summary>
    public void OnCityUpgradeFinishClick()
    {
        // Clears the city-upgrade flag and moves to the step that points back to the main page.
        Hide(GuideStep.CityUpgradeFinish);
        PlayerGuideData.Instance.IsCityPageUpgrade = false;
        Show(GuideStep.EnterMainPage);
    }

    IEnumerator IECityUpgradeFinish()
    {
        yield return new WaitForSeconds(8.2f);
    }

    public void CityPageUpgradeOnClick()
    {
        // Starts the city upgrade with UI raycasting off. StartCoroutine with a string finds the
        // method by name, so renaming IECityUpgradeFinish breaks this call at run time.
        Hide(GuideStep.CityPageUpgrade);
        CityPage.Instance.GuideUpgradeOnClick();
        UIManager.Instance.SetGraphicRaycasterState(false);
        StartCoroutine("IECityUpgradeFinish");
    }

    public void EnterMainPageOnClick()
    {
        // Hides, switches the bottom bar to the main page, then shows the start-button step in the
        // same frame.
        Hide(GuideStep.EnterMainPage);
        BottomPage.Instance.MainPageOnClick();
        Show(GuideStep.MainPageStart);
    }

    public void MainPageStartOnClick()
    {
        // Last step of the city chapter; pressing start leaves the guide with no further Show.
        Hide(GuideStep.MainPageStart);
        MainPage.Instance.StartOnClick();
    }
    //---------章节四
    public void EnterTaskPageOnClick()
    {
        // Same delayed pattern as the city page: the task page opens, raycasting is off, and the
        // reward step appears after 0.5 seconds.
        Hide(GuideStep.EnterTaskPage);
        BottomPage.Instance.TaskPageOnClick();
        StartCoroutine("IETaskPageGet");
        UIManager.Instance.SetGraphicRaycasterState(false);
    }

    IEnumerator IETaskPageGet()
    {
        // Shows the reward step before raycasting comes back, mirroring IECityPageUpgrade.
        yield return new WaitForSeconds(0.5f);
        Show(GuideStep.TaskPageGet);
        UIManager.Instance.SetGraphicRaycasterState(true);
    }

    public void TaskPageGetOnClick()
    {
        // Collects the reward through the main-line page and clears the task flag; no next step
        // follows.
        Hide(GuideStep.TaskPageGet);
        MainLinePage.Instance.GetOnClick();
        PlayerGuideData.Instance.IsTaskPageGet = false;
    }

    public void EnterRolePageOnClick()
    {
        // Opens the role page before hiding and showing, so ChangeRole lays out against the page
        // that is already open.
        BottomPage.Instance.RolePageOnClick();

        Hide(GuideStep.EnterRolePage);
        Show(GuideStep.ChangeRole);
    }

    public void ChangeRoleOnClick()
    {
        // Selects the second role and hides; ChangeRoleSelect is not shown from here.
        RolePage.Instance.Role2OnClick();
        Hide(GuideStep.ChangeRole);
    }

    public void ChangeRoleSelectOnClick()
    {
        // Confirms the selection and clears the role-change flag, ending this short chain.
        Hide(GuideStep.ChangeRoleSelect);
        RolePage.Instance.SelectOnClick();
        PlayerGuideData.Instance.IsRolePageChange = false;
    }
    //---------章节五
    public void EnterEquipPageOnClick()
    {
        // Opens the equipment page, then chains directly into the equipment explanation step.
        BottomPage.Instance.EquipPageOnClick();
        Hide(GuideStep.EnterEquipPage);
        Show(GuideStep.EquipTips);
    }

    public void EquipTipsClick()
    {
        // Tapping the explanation moves on to the item step with no delay.
        Hide(GuideStep.EquipTips);
        Show(GuideStep.EquipItem);
    }

    public void EquipItemClick()
    {
        // Ends the equipment chapter by clearing its flag.
        Hide(GuideStep.EquipItem);
        PlayerGuideData.Instance.IsEquipUpgrade = false;
        GuideTxtGo.SetActive(false);
    }

    //-------章节六
    public void RoleUpRewardTipClick()
    {
        // Closes the reward pop-up first so the role page entry it covers can be highlighted next.
        RewardPanel.Instance.OnCloseClick();
        Hide(GuideStep.RoleUpRewardTip);
        Show(GuideStep.RoleUpEnterRolePage);
    }

    public void RoleUpEnterRolePageClick()
    {
        // Steps 869 to 899 form a fixed chain: role page, upgrade panel, upgrade button, level
        // tip, back button and final tip. Each handler hides its own step and shows the next.
        Hide(GuideStep.RoleUpEnterRolePage);
        BottomPage.Instance.RolePageOnClick();
        Show(GuideStep.EnterRoleUpPanel);
    }

    public void EnterRoleUpPanelClick()
    {
        // Opens the upgrade panel through UIManager before showing the RoleUp step that points at
        // its button.
        Hide(GuideStep.EnterRoleUpPanel);
        UIManager.Instance.ShowPanel(PanelType.RoleUpgradePanel);
        Show(GuideStep.RoleUp);
    }

    public void RoleUpClick()
    {
        // Performs the upgrade through the panel, shows the level tip, and only then clears the
        // role-upgrade flag.
        Hide(GuideStep.RoleUp);
        RoleUpgradePanel.Instance.OnUpgradeClick();
        Show(GuideStep.RoleLevelTip);
        PlayerGuideData.Instance.IsRoleUpgrade = false;
    }

    public void RoleLevelTipClick()
    {
        // A pure text step; tapping it just advances to the back-button step.
        Hide(GuideStep.RoleLevelTip);
        Show(GuideStep.RoleUpBack);
    }

    public void RoleUpBackClick()
    {
        // Closes the upgrade panel so the final tip points at the role page behind it.
        Hide(GuideStep.RoleUpBack);
        RoleUpgradePanel.Instance.OnCloseClick();
        Show(GuideStep.RoleUpTip);
    }

    public void RoleUpTipClick()
    {
        // Last step of the role-upgrade chain.
        Hide(GuideStep.RoleUpTip);
    }
    /// <summary>
    /// 当前为引导的第几步
    /// </summary>
    public int GuideStepCount
    {
        // Read and written by Show, which resets it in several branches and adds one at the end of
        // every call.
        get { return guideStepCount; }
        set { guideStepCount = value; }
    }

    public GuideStep CurGuideStep
    {
        // Written by Show (the new step) and Hide (Null); Update reads it each frame.
        get { return curGuideStep; }
        set { curGuideStep = value; }
    }

    /// <summary>
    /// Result of the most recent MouseInput call; it is reset to Null at the start of every call.
    /// </summary>
    private PlayerInputType inputType;
    /// <summary>
    /// True from a press until a direction is chosen or the button is released; it stops one drag
    /// from yielding more than one direction.
    /// </summary>
    private bool activeInput = false;
    /// <summary>
    /// Screen position where the current press started.
    /// </summary>
    private Vector3 currentPos;
    private Vector3 moveDeltaPos = Vector3.zero;
    /// <summary>
    /// Minimum drag distance in screen pixels. It is compared squared, so a drag shorter than 2
    /// pixels, with a squared length below 4, counts as no swipe.
    /// </summary>
    private float minTouch = 2f;

    private void Update()
    {
        // Leaves at once unless a swipe step is open, so touch is not sampled at all during other
        // steps.
        switch (CurGuideStep)
        {
            case GuideStep.GameLeftOperation:
                guideInputType = PlayerInputType.Left;
                break;
            case GuideStep.GameRightOperation:
                guideInputType = PlayerInputType.Right;
                break;
            case GuideStep.GameUpOperation:
                guideInputType = PlayerInputType.Up;
                break;
            case GuideStep.GameDownOperation:
                guideInputType = PlayerInputType.Down;
                break;
            default:
                return;
        }
        // Null means no direction has been decided yet this frame.
        PlayerInputType type = MouseInput();
        if (type == PlayerInputType.Null)
            return;
        // A swipe in the wrong direction is ignored and the step keeps waiting. A matching one
        // resumes time, unpauses, passes the direction to the player controller, then hides the
        // step.
        if (guideInputType == type)
        {
            GameTime.Instance.TimeScale = 1;
            GameData.Instance.IsPause = false;
            PlayerController.Instance.playerInputController.GuidePlayerInput = type;
            Hide(CurGuideStep);
        }
    }

    private PlayerInputType MouseInput()
    {
        // Defaults to Null each frame; the result is non-Null only on the frame a direction or a
        // click is decided.
        inputType = PlayerInputType.Null;
        if (Input.GetMouseButtonDown(0))
        {
            // A new press records its start point and arms detection.
            currentPos = Input.mousePosition;
            activeInput = true;
        }
        if (Input.GetMouseButton(0) && activeInput)
        {
            moveDeltaPos = Input.mousePosition - currentPos;
            // Drags under the threshold report Null and wait for more movement.
            if (moveDeltaPos.sqrMagnitude < minTouch * minTouch)
            {
                inputType = PlayerInputType.Null;
                return inputType;
            }

            // Picks the direction with the largest positive dot product, and a later axis wins
            // only if it is strictly larger. For a delta of (5,-12), down gives 12 and right gives
            // 5, so the result is Down. For an exact diagonal like (10,10), up and right tie at
            // 10, and Up is kept.
            float max = 0f;
            float dot = Vector3.Dot(moveDeltaPos, Vector3.up);
            // Any direction that wins disarms activeInput, so the rest of this drag produces no
            // second result.
            if (dot > max)
            {
                max = dot;
                inputType = PlayerInputType.Up;
                activeInput = false;
            }

            dot = Vector3.Dot(moveDeltaPos, Vector3.down);
            if (dot > max)
            {
                max = dot;
                inputType = PlayerInputType.Down;
                activeInput = false;
            }

            dot = Vector3.Dot(moveDeltaPos, Vector3.left);
            if (dot > max)
            {
                max = dot;
                inputType = PlayerInputType.Left;
                activeInput = false;
            }

            dot = Vector3.Dot(moveDeltaPos, Vector3.right);
            if (dot > max)
            {
                max = dot;
                inputType = PlayerInputType.Right;
                activeInput = false;
            }
        }
        // A release while still armed means no direction was chosen during the hold, so it counts
        // as a Click; either way, detection is disarmed.
        if (Input.GetMouseButtonUp(0))
        {
            if (activeInput)
            {
                inputType = PlayerInputType.Click;
            }

            activeInput = false;
        }

        return inputType;
    }
}
