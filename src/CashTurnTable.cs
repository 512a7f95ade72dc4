/*
 * Spins a turntable pointer and its background together and settles them on the angle chosen by
 * CashTurnTableMgr. OnTurnClick asks the manager to start a turn, and its callback stores the
 * prize and end angle and sets the state to Start. Update then ramps the speed over
 * turnTableData.accelerate seconds and holds full speed until turnTableData.duration. It then
 * eases into the end angle, while a separate pointer image swings throughout. On arrival it
 * flashes the lights and calls GetAward 0.48 s later, which re-enables the button and hands the
 * prize to the manager.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashTurnTable : MonoBehaviour
{
    public Transform pointer;
    public Image pointerLight;
    public GameObject shipBG;
    public GameObject turnBG;
    public Image pointerImg;

    UITweenData pointerImgData;

    bool isPointTweeing;
    public CanvasGroup lightCg;

    public Button turnBtn;
    public TMPro.TextMeshProUGUI turnBtnTxt;

    public List<TurnTableItem> turnTableItems;
    TurnTableData turnTableData;

    CashRewardLottery award;

    private void Awake()
    {
        pointerImgData = new UITweenData(pointerImg.transform);
        // Table 1 is used until InitData supplies another.
        turnTableData = TurnTableSetting.Instance.GetTurnTableData(1);
        lightCg.alpha = 0;
    }



    /// <summary>
    /// Spin state shared across frames: time counts seconds since Start, factor is the 0–1 ramp
    /// ratio, and tmpAngle tracks the angle while easing to endAngle. Both angles are negative
    /// because the spin runs clockwise.
    /// </summary>
    float endAngle;
    float time;
    float tmpAngle;
    float factor;
    DG.Tweening.Sequence seqPointer;
    private void Update()
    {
        if (curState == State.None)
        {
            return;
        }



        //指针晃动
        if (!isPointTweeing)
        {
            isPointTweeing = true;
            // The swing target is -20 to -24 degrees, since the integer Range excludes 25.
            // swingTime uses the unscaled value, so -22 gives 0.528 s even when the swing is
            // shrunk below.
            float dir = (-UnityEngine.Random.Range(20, 25));
            float swingTime = Mathf.Abs(dir * 0.024f);
            float wait = UnityEngine.Random.Range(0.06f, 0.1f);

            // At factor 0.25 a -22 swing becomes -5.5. In End it scales by the share of the end
            // angle still left, so an end of -1125 with a current -900 gives 0.2.
            if (factor < 0.4f)
            {
                dir = dir * factor; ;
            }
            else if (curState == State.End)
            {
                float tmpfactor = (Mathf.Abs(endAngle) - Mathf.Abs(tmpAngle)) / (Mathf.Abs(endAngle));
                dir = dir * tmpfactor;
            }
            float swingBackFactor = UnityEngine.Random.Range(0.2f, 0.5f);

            var seq = DG.Tweening.DOTween.Sequence();
            seq.AppendInterval(wait);
            seq.Append(pointerImgData.transform.DOLocalRotate(new Vector3(0, 0, dir), swingTime).SetEase(Ease.OutBack));
            seq.Append(pointerImgData.transform.DOLocalRotate(new Vector3(0, 0, dir * swingBackFactor), swingTime).SetEase(Ease.OutBack));
            // A new swing starts only after this one completes, so one swing runs at a time.
            seq.OnComplete(() =>
            {
                isPointTweeing = false;
            });


        }


        if (curState == State.End)
        {
            float speed = 2;
            // Each frame covers deltaTime × 2 of the remaining gap (about 3% at 60 fps), so the
            // spin slows smoothly; being within 1 degree counts as arrived.
            tmpAngle = Mathf.Lerp(tmpAngle, endAngle, Time.deltaTime * speed);
            pointer.rotation = Quaternion.Euler(0, 0, tmpAngle);
            turnBG.transform.rotation = Quaternion.Euler(0, 0, tmpAngle);

            if (Mathf.Abs(tmpAngle - endAngle) <= 1f)
            {
                AudioManager.Instance.PlaySound(SoundName.Flash);

                curState = State.None;
                pointerLight.DOFade(1, 0.32f);

                var seq = DG.Tweening.DOTween.Sequence();
                seq.Append(lightCg.DOFade(1, 0.1f));
                seq.Append(lightCg.DOFade(0, 0.12f));
                seq.Append(lightCg.DOFade(1, 0.1f));
                seq.Append(lightCg.DOFade(0, 0.12f));
                seq.Append(lightCg.DOFade(1, 0.1f));
                seq.Append(lightCg.DOFade(0, 0.12f));

                pointerImgData.transform.DOLocalRotate(Vector3.zero, 0.15f).SetEase(Ease.OutBack);
                // Invoke finds GetAward by its name string.
                Invoke("GetAward", 0.48f);
            }

            return;
        }
        else
        {
            time += Time.deltaTime;
            // The speed ramps linearly: with accelerate 2 and maxSpeed 720, the table turns at 180
            // degrees per second after 0.5 s.
            factor = time / turnTableData.accelerate;
            factor = factor > 1 ? 1 : factor;
            if(factor >= 1)
            {
                curState = State.Prepared;
            }
            pointer.Rotate(Vector3.back, factor * (turnTableData.maxSpeed) * Time.deltaTime, Space.World);
            turnBG.transform.Rotate(Vector3.back, factor * (turnTableData.maxSpeed) * Time.deltaTime, Space.World);
        }

        //转到最大速度的时候进行缓速旋转到回正，免得指针和格子中间

        if ((curState == State.Prepared) && time > turnTableData.duration)
        {
            curState = State.End;
            // eulerAngles.z lies in 0–360, so this gives the same angle in (-360, 0], turning 90
            // into -270 to match the negative endAngle.
            tmpAngle = -1 * (360 - pointer.eulerAngles.z) % 360;
        }


    }

    void GetAward()
    {
        UIManager.Instance.SetGraphicRaycasterState(true);
        turnBtn.interactable = true;
        MonoSingletonBase<CashTurnTableMgr>.Instance.GetAward(award);
        CashTurnTablePanel.Instance.Refresh();
    }

    public void InitData(TurnTableData turnTableData)
    {
        this.turnTableData = turnTableData;
        lightCg.alpha = 0;
    }

    public void OnTurnClick()
    {
        // From the click until the manager's callback, the button stays off and the state stays
        // None, so Update moves nothing.
        SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount += 1;
        turnBtn.interactable = false;
        curState = State.None;

        lightCg.alpha = 0;

        //抽奖
        MonoSingletonBase<CashTurnTableMgr>.Instance.OnStartTurn((lottery, angle) =>
        {
            this.award = lottery;

            curState = State.Start;
            time = 0;
            pointerLight.DOFade(0, 0.25f);
            SetEndAngle(angle);
        });


    }

    void SetEndAngle(float endAngle)
    {
        this.endAngle = Mathf.Abs(endAngle);

        this.endAngle = endAngle % 360;

        // The final target is the negated angle minus endCircle full turns, so angle 45 with 3
        // circles gives -1125.
        this.endAngle = -endAngle - 360 * turnTableData.endCircle;
    }

    State curState;
    public enum State
    {
        None,
        Start,
        Prepared,
        End,
    }

    /// <summary>
    /// Icons start 0.11 s apart from 0.4 s, so item 0 starts at 0.4 s and item 3 at 0.73 s.
    /// </summary>
    public void EnterTween()
    {
        for (int i = 0; i < turnTableItems.Count; i++)
        {
            turnTableItems[i].EnterIconTween(i * 0.11f + 0.4f);
        }
    }
}
