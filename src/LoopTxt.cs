/*
 * Scrolls a one-line congratulation message leftward across the bar, looping for as long as the
 * object stays enabled. Each time the object is enabled, it places the transform one text width to
 * the right of UITweenData's original X. It then runs a looped DOTween sequence that first swaps
 * in a new random nickname and prize label, then moves the transform linearly over 9 seconds to
 * one text width left of that X.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 底栏轮播跑马灯
/// RectTransform position在翻转横向布局的时候会有问题
/// position不可外部设置，得使用position y 和localposition x
/// </summary>
public class LoopTxt : MonoBehaviour
{
    public Text pmdText;

    [SerializeField] private Queue<string> pmdQueue;

    private bool isEnd;
    private Vector2 oriPos; // 无用
    public Action<TextMeshProUGUI> StartMove;
    private UITweenData tweenData;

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

    void OnEnable()
    {
        // Killing by id first keeps a second sequence from stacking up when the object is enabled
        // again.
        DOTween.Kill("loopTxt");
        var nickName = SingletonBase<AINameData>.Instance.GetRandomNickName();
        pmdText.text = $"恭喜用户{nickName}免费获得了<color=#60FDE2>【奥特闪卡】</color> 一套"; 
        var startPos = tweenData.GetOriPos().x + pmdText.preferredWidth;
        var endPos = tweenData.GetOriPos().x - pmdText.preferredWidth;
        //重置显示位置，回到右侧范围外
        tweenData.transform.localPosition = new Vector2(startPos, tweenData.transform.localPosition.y);
        
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            // The int overload of Range excludes its top value, so r is 1 to 9. Values 1–3 (three
            // in nine) pick the first prize, 4–7 (four in nine) the second, and 8–9 (two in nine)
            // the third.
            int r = UnityEngine.Random.Range(1, 10);
            if (r < 4)
            {
                pmdText.text = $"恭喜用户{SingletonBase<AINameData>.Instance.GetRandomNickName()}免费获得了<color=#60FDE2>【奥特闪卡】</color> 一套"; //文本的显示内容
            }
            else if (r < 8)
            {
                pmdText.text = $"恭喜用户{SingletonBase<AINameData>.Instance.GetRandomNickName()}免费获得了<color=#F8FFA5>【奥特金卡】</color> 一套"; //文本的显示内容
            }
            else
            {
                pmdText.text = $"恭喜用户{SingletonBase<AINameData>.Instance.GetRandomNickName()}免费获得了<color=#EF7AFF>【怪兽玩具】</color> "; //文本的显示内容    
            }
        });
        seq.Append( tweenData.transform.DOLocalMoveX(endPos, 9).SetEase(Ease.Linear));
        seq.SetId("loopTxt") ;
        // The callback is inside the looped sequence, so each pass rerolls the text before it
        // scrolls.
        seq.SetLoops(Int32.MaxValue);

    }

    /// <summary>
    /// 添加消息
    /// </summary>
    public void AddMessage()
    {
    }


    private void OnDisable()
    {
        DOTween.Kill("loopTxt");
    }
}
