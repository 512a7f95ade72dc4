/*
 * Moves a tappable packet diagonally across the screen, bouncing it off a rectangular boundary,
 * and trades a tap for a rewarded video. Init picks one of four diagonal directions, Show starts
 * the movement, and Update moves and bounces the packet each frame. A successful video grants
 * crystals and opens follow-up panels depending on build settings. It also counts the packet, so
 * the packet hides once the count passes one.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PacketManager : MonoBehaviour
{
    /// <summary>
    /// The boundary is checked against world position: x within ±450 and y between -370 and 810.
    /// </summary>
    private float boardX = 450f;
    private float boardUp = 810f;
    private float boardDown = -370f;
    private float moveSpeed = 200;
    private List<Vector3> dirList = new List<Vector3>() {
        new Vector3(-1,-1,0),new Vector3(-1,1,0),new Vector3(1,-1,0),new Vector3(1,1,0)
    };
    private bool isMove;
    private Vector3 moveDirection;

    public void Init()
    {
        // Once normalized, each diagonal is about (±0.707, ±0.707), so the speed is the same
        // whichever direction is picked.
        moveDirection = dirList[UnityEngine.Random.Range(0,4)];
        moveDirection = moveDirection.normalized;
    }

    public void Show()
    {
        if (SingletonBase<PlayerData>.Instance.PacketCount > 1)
        {
            gameObject.SetActive(false);
        }

        isMove = true;
    }

    private void Update()
    {
        if (isMove)
        {
            // Moves 200 units per second, then corrects any crossing of the boundary.
            transform.Translate(moveDirection * moveSpeed * Time.deltaTime);
            CheckOutBounds();
        }
    }

    public void CheckOutBounds()
    {
        var pos = transform.position;
        if (Mathf.Abs(pos.x) < boardX && pos.y < boardUp && pos.y > boardDown)
        {
            return;
        }
        Vector3 normal = Vector3.zero;
        // Only one edge is handled per frame, and x is checked before y. A corner overshoot in y
        // is corrected on the next frame. A packet resting on an edge keeps its direction.
        if (pos.x < -boardX)
        {
            pos.x = -boardX;
            normal = Vector3.right;
        }
        else if (pos.x > boardX)
        {
            pos.x = boardX;
            normal = Vector3.left;
        }
        else if (pos.y < boardDown)
        {
            pos.y = boardDown;
            normal = Vector3.up;
        }
        else if (pos.y > boardUp)
        {
            pos.y = boardUp;
            normal = Vector3.down;
        }
        transform.position = pos;
        // Reflects the direction off the edge: moving at (0.707, 0.707) past the right edge, with
        // normal (-1, 0, 0), gives (-0.707, 0.707).
        moveDirection -= 2 * Vector3.Dot(moveDirection, normal) * normal;
        moveDirection = moveDirection.normalized;
    }

    public void PacketOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_Award_Click, "click", SingletonBase<PlayerData>.Instance.GetCityTotalLevel().ToString());
        
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoPacket, (isSuccess) =>
        {
            if (isSuccess)
            {
                PropType propType = PropType.Crystal;
                // Crystals scale with progress: a MaxCityIndex of 2 gives 2 * 10 + 60 = 80.
                int rewardCount = SingletonBase<PlayerData>.Instance.MaxCityIndex * 10 + 60;
                RewardPanel.Instance.InitData((int)propType, rewardCount);
                UIManager.Instance.ShowPanel(PanelType.RewardPanel, () =>
                {
                    if (BuildSetting.Instance.isOpenFreeToy)
                    {
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                    }
                    else if (BuildSetting.Instance.isOpenCashTurnTable)
                    {
                        // While WatchAdCount is below 5, each reward bumps it and opens the lucky
                        // reward panel; after that, the turn table panel opens instead.
                        if (SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount < 5)
                        {
                            SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount += 1;
                            UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel);
                        }
                        else
                        {
                            UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel);
                        }
                    }

                });
                SingletonBase<PlayerData>.Instance.AddPropNum(propType, rewardCount);

                // Counts the reward; from the second one on, the packet hides, matching the check
                // in Show.
                SingletonBase<PlayerData>.Instance.PacketCount += 1;
                if (SingletonBase<PlayerData>.Instance.PacketCount > 1)
                {
                    gameObject.SetActive(false);
                }
            }
        });
    }
}
