/*
 * Shows a looping pointing-hand hint on one of many buttons in the guide flow. Show reparents the
 * hand under the chosen target, sets a start position, an end position and a rotation in the
 * target's local space, and tweens back and forth between them. Hide puts the hand back under this
 * panel. Showing a hint also clears the city red dot on the bottom bar.
 */
using UnityEngine;
using DG;
using DG.Tweening;

//点击手势
public class HandPanel : MonoSingletonBase<HandPanel>
{
    public Transform handTran;
    private Vector3 startPos;
    private Vector3 endPos;
    private Vector3 handAngle;
    /// <summary>
    /// Seconds for one leg of the back-and-forth move.
    /// </summary>
    private const float duration = 0.7f;

    public override void Init()
    {
        handTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// 手势是否显示
    /// </summary>
    public bool GetHandState()
    {
        // Uses activeInHierarchy, so a hand under a hidden target counts as not shown.
        return handTran.gameObject.activeInHierarchy;
    }

    public void Show(HandShowType showType)
    {
        handTran.localScale = Vector3.one;
        handTran.gameObject.SetActive(true);
        switch (showType)
        {
            case HandShowType.MainPageLeft:
                {
                    handTran.SetParent(MainPage.Instance.btnLeft.transform);
                    startPos = new Vector3(50, -60);
                    // Positions are local to the new parent; here the hand slides from (50,-60) to
                    // (120,-130) and back.
                    endPos = startPos + new Vector3(70, -70);
                    handAngle = Vector3.zero;
                    break;
                }
            case HandShowType.MainPageRight:
                {
                    handTran.SetParent(MainPage.Instance.btnRight.transform);
                    startPos = new Vector3(50, -60);
                    endPos = startPos + new Vector3(70, -70);
                    handAngle = Vector3.zero;
                    break;
                }
            case HandShowType.MainPageStart:
                {
                    handTran.SetParent(MainPage.Instance.btnStart.transform);
                    startPos = new Vector3(60, -60);
                    // The start button uses a larger offset: (60,-60) to (140,-140).
                    endPos = startPos + new Vector3(80, -80);
                    handAngle = Vector3.zero;
                    break;
                }
            case HandShowType.MainPageTask:
                {
                    handTran.SetParent(MainPage.Instance.btnTask.transform);
                    startPos = new Vector3(0, -80);
                    endPos = startPos + new Vector3(-30, -80, 0);
                    // The task button hint is tilted -30 degrees on z and slides down and left by
                    // (-30,-80).
                    handAngle = new Vector3(0, 0, -30);
                    break;
                }
            case HandShowType.MainPageTreasure:
                {
                    var chestGo = TreasureBox.Instance.GetTreasureBox();
                    // Targets that may be absent (chest, city upgrade button, equip button) hide
                    // the hand and return before the tween and the red dot step.
                    if (chestGo == null)
                    {
                        handTran.gameObject.SetActive(false);
                        return;
                    }
                    handTran.SetParent(chestGo.transform);
                    startPos = new Vector3(60, -70);
                    endPos = startPos + new Vector3(80, -80);
                    handAngle = Vector3.zero;
                    break;
                }
            case HandShowType.CityPageUpgrade:
                {
                    var btn = CityPage.Instance.GetUpgradeBtn();
                    if (btn == null)
                    {
                        handTran.gameObject.SetActive(false);
                        return;
                    }

                    handTran.SetParent(btn.transform);
                    startPos = new Vector3(60, -70);
                    endPos = startPos + new Vector3(80, -80);
                    handAngle = Vector3.zero;
                    break;
                }
            case HandShowType.EquipPagePlaneCombie:
            case HandShowType.EquipPageWingCombie:
            case HandShowType.EquipPagePlaneUpgrade:
            case HandShowType.EquipPageWingUpgrade:
                {
                    // Combine types choose the combine button, and upgrade types the upgrade
                    // button.
                    bool isCombineBtn = showType == HandShowType.EquipPagePlaneCombie || showType == HandShowType.EquipPageWingCombie;
                    // Both plane variants map to the Plane page and both wing variants to the Wing page. The
                    // page is shown first so GetHandBtn looks on the visible page.
                    var pageType = (showType == HandShowType.EquipPagePlaneCombie || showType == HandShowType.EquipPagePlaneUpgrade) ? EquipPageType.Plane : EquipPageType.Wing;
                    EquipPage.Instance.ShowPage(pageType);
                    var btn = EquipPage.Instance.GetHandBtn(isCombineBtn, pageType);
                    if (btn == null)
                    {
                        handTran.gameObject.SetActive(false);
                        return;
                    }

                    handTran.SetParent(btn.transform);
                    startPos = new Vector3(80, -100);
                    endPos = startPos + new Vector3(80, -80, 0);
                    handAngle = Vector3.zero;
                    break;
                }
            case HandShowType.RolePageUpgrade:
                {
                    handTran.SetParent(RolePage.Instance.btnUpgrade.transform);
                    startPos = new Vector3(-30, 80);
                    // This case rotates the hand 190 degrees and moves it from (-30,80) to
                    // (-60,160).
                    endPos = startPos + new Vector3(-30, 80);
                    handAngle = new Vector3(0, 0, 190);
                    break;
                }
            case HandShowType.ADReward2Panel:
                {
                    // Parents to the panel itself, so the position is relative to the panel rather
                    // than to a button.
                    handTran.SetParent(ADReward2Panel.Instance.transform);
                    startPos = new Vector3(420, -20);
                    endPos = startPos + new Vector3(-80, 0);
                    handAngle = new Vector3(0, 0, 60);
                    break;
                }
            case HandShowType.ADReward3Panel:
                {
                    handTran.SetParent(ADReward3Panel.Instance.reward3Btn.transform);
                    startPos = new Vector3(70, -150f);
                    // The reward and main-line buttons start at (70,-150) and move up by 80.
                    endPos = startPos + new Vector3(-40, 80, 0);
                    handAngle = new Vector3(0, 0, 0);
                    break;
                }
            case HandShowType.MainLinePageGetBtn:
                {
                    handTran.SetParent(MainLinePage.Instance.btnGet.transform);
                    startPos = new Vector3(70, -150f);
                    endPos = startPos + new Vector3(-30, 80, 0);
                    handAngle = new Vector3(0, 0, 0);
                    break;
                }
            case HandShowType.MainLinePageGoBtn:
                {
                    handTran.SetParent(MainLinePage.Instance.btnGo.transform);
                    startPos = new Vector3(70, -150f);
                    endPos = startPos + new Vector3(-30, 80, 0);
                    handAngle = new Vector3(0, 0, 0);
                    break;
                }
        }
        // Killing earlier tweens first keeps a second Show from stacking two loops on the same
        // transform. An unlisted showType skips the switch and reuses the previous parent and
        // positions.
        handTran.DOKill();
        handTran.localPosition = startPos;
        handTran.localEulerAngles = handAngle;
        // int.MaxValue Yoyo loops keep the hand swinging from start to end and back, one 0.7 s leg
        // at a time, until the next DOKill.
        handTran.DOLocalMove(endPos, duration).SetLoops(int.MaxValue, LoopType.Yoyo);
        // Every Show that reaches this point also hides the bottom bar's city red dot.
        BottomPage.Instance.cityRedDot.SetActive(false);
    }

    public void Hide()
    {
        handTran.gameObject.SetActive(false);
        // Returns the hand under this panel, so the next Show starts from here.
        handTran.SetParent(transform);
    }
}
