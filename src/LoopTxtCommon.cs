/*
 * Runs the same endless leftward text scroll as the fixed-prize ticker, but fills in the prize
 * name from a randomly chosen entry in CashTurnTableSetting's current reward list. Its sequence
 * carries its own id, so enabling or disabling this component never kills the other ticker's
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoopTxtCommon : MonoBehaviour
{
    public Text pmdText;

    [SerializeField] private Queue<string> pmdQueue;

    private bool isEnd;
    private Vector2 oriPos; // 无用
    public System.Action<TextMeshProUGUI> StartMove;
    private UITweenData tweenData;
    //跑马灯内容列表
    private List<string> txtContent;

    private void Awake()
    {
        tweenData = new UITweenData(transform);
        oriPos = pmdText.rectTransform.localPosition;
        Init();
    }

    //初始化
    public void Init()
    {
        if (pmdQueue == null) pmdQueue = new Queue<string>();
    }

    public void InitData(List<string> txtContent)
    {
        this.txtContent = txtContent;
    }

    void OnEnable()
    {
        //杀死
        DOTween.Kill("LoopTxtCommon");
        var nickName = SingletonBase<AINameData>.Instance.GetRandomNickName();
        // The list is read once per enable and captured by the callback below, so every later pass
        // picks from this same list until the object is enabled again.
        var awards = CashTurnTableSetting.Instance.GetCurLoopCashRewardList();
        pmdText.text =
            $"恭喜用户{nickName}免费获得了<color=#60FDE2>【{awards[UnityEngine.Random.Range(0, awards.Count)].name}】</color>"; 
        var startPos = tweenData.GetOriPos().x + pmdText.preferredWidth;
        var endPos = tweenData.GetOriPos().x - pmdText.preferredWidth;
        //重置显示位置，回到右侧范围外
        tweenData.transform.localPosition = new Vector2(startPos, tweenData.transform.localPosition.y);
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            pmdText.text =
                $"恭喜用户{SingletonBase<AINameData>.Instance.GetRandomNickName()}免费获得了<color=#60FDE2>【{awards[UnityEngine.Random.Range(0, awards.Count)].name}】</color>";
        });
        seq.Append( tweenData.transform.DOLocalMoveX(endPos, 9).SetEase(Ease.Linear));
        seq.SetId("LoopTxtCommon") ;
        seq.SetLoops(Int32.MaxValue);

    }

    private void OnDisable()
    {
        DOTween.Kill("LoopTxtCommon");
    }
}
