/*
 * Drives the player automatically by writing moves to PlayerInputControllor.SimulatePlayerInput
 * instead of reading real input. A trigger volume, which RobotSetup attaches in front of the
 * player, reports items tagged ItemProp or ItemObs. Those items go into three per-lane lists kept
 * sorted by z, and after every enter or exit CheckLane recomputes which lanes are passable in
 * canGoLaneState. Each LateUpdate casts a short forward ray; on reaching a new obstacle it either
 * changes lane, using side rays to confirm the neighbours, or sends Up or Down. Init must run
 * before any trigger event, a death resets all lane state, and both passes do nothing while
 * LadderChangeSpeed.isLaddering is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotPlayer : MonoBehaviour
{
    public PlayerController m_playerController;
    public PlayerInputControllor m_playerInput;
    public PlayerLaneController m_laneController;

    /// <summary>
    /// Scratch field shared by both trigger callbacks; it only ever holds the most recently
    /// resolved item. The per-lane lists below are indexed by (int)LaneType and are created in
    /// Init.
    /// </summary>
    ItemBase itemBase;
    //3个车道
    List<List<ItemBase>> threeLaneItemList = new List<List<ItemBase>>();

    /// <summary>
    /// The ItemBase is looked up in the parents because the hit collider can sit on a child object.
    /// Colliders with no ItemBase above them are ignored, and lane state is recomputed after every
    /// list change.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("ItemProp") || col.CompareTag("ItemObs"))
        {
            itemBase = col.GetComponentInParent<ItemBase>();
            if (itemBase == null)
            {
                return;
            }

            DealWithItemList("Add", itemBase);
            CheckLane();
        }
    }

    /// <summary>
    /// Mirrors OnTriggerEnter so that items leaving the trigger volume stop affecting lane
    /// decisions.
    /// </summary>
    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("ItemProp") || col.CompareTag("ItemObs"))
        {
            itemBase = col.GetComponentInParent<ItemBase>();
            if (itemBase == null)
            {
                return;
            }
            DealWithItemList("Remove", itemBase);
            CheckLane();
        }
    }

    /// <summary>
    /// Runs on every move-state change, but only acts on Dead. It empties all three lists and
    /// reopens every lane, so items seen before the death no longer block anything.
    /// </summary>
    public void OnPlayerMoveStateChange(PlayerMoveController.PlayerMoveState moveState)
    {
        if (moveState == PlayerMoveController.PlayerMoveState.Dead)
        {
            for (int i = 0; i < laneCount; i++)
            {
                threeLaneItemList[i].Clear();
            }
            canGoLaneState[(int)LaneType.Left] = 1;
            canGoLaneState[(int)LaneType.Center] = 1;
            canGoLaneState[(int)LaneType.Right] = 1;
        }
    }

    LaneType itemLane;
    /// <summary>
    /// The lane comes from the item's current x through GetItemLaneType. The handle must be exactly
    /// "Add" or "Remove"; any other string changes nothing.
    /// </summary>
    void DealWithItemList(string handle, ItemBase item)
    {
        itemLane = m_laneController.GetItemLaneType(item.transform.position.x);
        List<ItemBase> list = threeLaneItemList[(int)itemLane];

        // Add skips duplicates and keeps the list ascending by z, inserting before the first item
        // that lies further ahead. For example, z values [5, 12] plus an item at z 8 become [5, 8,
        // 12]. An item with equal z goes after the existing one.
        if (handle.CompareTo("Add") == 0)
        {
            if (list.Contains(item))
            {
                return;
            }
            bool isInsert = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (item.transform.position.z < list[i].transform.position.z)
                {
                    list.Insert(i, item);
                    isInsert = true;
                    break;
                }
            }
            if (!isInsert)
                list.Add(item);
        }
        else if (handle.CompareTo("Remove") == 0)
        {
            if (!list.Contains(item))
            {
                return;
            }
            // While removing the item, this also drops any entries whose GameObject has been
            // deactivated. The i-- keeps the index on the element that shifted into slot i.
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].gameObject.activeSelf || list[i] == item)
                {
                    list.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    //车道是否可用  0是不可用 1是可用
    int[] canGoLaneState = new int[3];
    /// <summary>
    /// laneCount matches the three lists and the three canGoLaneState slots, which are indexed by
    /// the Left, Center and Right values of LaneType.
    /// </summary>
    const int laneCount = 3;
    /// <summary>
    /// Reopens every lane, then walks each lane's list from the nearest item outward. Items whose
    /// handleCode is "0" are skipped. The first item whose second character is "5" leaves the lane
    /// open, and the first whose second character is "0" closes it. For example, codes "15"
    /// followed by "10" leave the lane open, because the scan stops at "15".
    /// </summary>
    void CheckLane()
    {
        if (LadderChangeSpeed.isLaddering)
        {
            return;
        }
        canGoLaneState[(int)LaneType.Left] = 1;
        canGoLaneState[(int)LaneType.Center] = 1;
        canGoLaneState[(int)LaneType.Right] = 1;
        for (int i = 0; i < laneCount; i++)
        {
            if (threeLaneItemList[i].Count == 0)
            {
                continue;
            }
            for (int j = 0; j < threeLaneItemList[i].Count; j++)
            {
                if (threeLaneItemList[i][j].handleCode.CompareTo("0") == 0)
                {
                    continue;
                }
                if (threeLaneItemList[i][j].handleCode.Substring(1, 1).CompareTo("5") == 0)
                {
                    break;
                }
                else if (threeLaneItemList[i][j].handleCode.Substring(1, 1).CompareTo("0") == 0)
                {
                    canGoLaneState[i] = 0;
                    break;
                }
            }
        }
        // When all three lanes are closed, it only logs and leaves the current input untouched.
        if (canGoLaneState[(int)LaneType.Left] + canGoLaneState[(int)LaneType.Center] + canGoLaneState[(int)LaneType.Right] == 0)
        {
            Debug.Log("我无路可走了啊。");
            return;
        }
        // When every lane is open, the bot drifts from an edge lane toward Center. From Center no
        // input is sent.
        if (canGoLaneState[(int)LaneType.Left] + canGoLaneState[(int)LaneType.Center] + canGoLaneState[(int)LaneType.Right] == 3)
        {
            if (m_laneController.curLaneType == LaneType.Left)
            {
                m_playerInput.SimulatePlayerInput = PlayerInputType.Right;
            }
            else if (m_laneController.curLaneType == LaneType.Right)
            {
                m_playerInput.SimulatePlayerInput = PlayerInputType.Left;
            }
        }
    }

    /// <summary>
    /// RobotSetup calls this right after adding the component and before adding the trigger
    /// collider, so the lists exist before any trigger callback can index them.
    /// </summary>
    public void Init()
    {
        m_trans = transform;
        // Shifts 1 by the layer index to get a mask bit, so the raycasts below only hit the Item
        // layer.
        mask = 1 << LayerMask.NameToLayer("Item");
        for (int i = 0; i < laneCount; i++)
        {
            List<ItemBase> list = new List<ItemBase>();
            threeLaneItemList.Add(list);
        }
    }

    RaycastHit forwardHit, leftHit, rightHit;
    LayerMask mask;
    Transform m_trans;
    /// <summary>
    /// Raises the ray origin half a unit above the transform's position.
    /// </summary>
    private Vector3 rayOffset = new Vector3(0f, 0.5f, 0f);
    public float rayLength;
    /// <summary>
    /// Instance id of the last obstacle handled; it starts at 0. Because the ray keeps hitting the
    /// same obstacle on later frames, this makes each obstacle trigger one decision only.
    /// </summary>
    int preInstanceId;
    ItemBase faceItem;
    void LateUpdate()
    {
        if (LadderChangeSpeed.isLaddering)
        {
            return;
        }

        // The forward ray is fixed at 4 units along world +Z.
        if (Physics.Raycast(m_trans.position + rayOffset, Vector3.forward, out forwardHit, 4f, mask))
        {
            if (forwardHit.collider.CompareTag("ItemObs"))
            {
                faceItem = forwardHit.collider.GetComponentInParent<ItemBase>();
                if (faceItem.GetInstanceID() == preInstanceId)
                {
                    return;
                }
                preInstanceId = faceItem.GetInstanceID();
                // Obstacles coded "0" are ignored here, as they are in CheckLane, but they are
                // still recorded as handled.
                if (faceItem.handleCode.CompareTo("0") == 0)
                {
                    return;
                }
                Debug.Log("Face " + faceItem.handleCode);
                // When the current lane is closed, 2-unit side rays mark a neighbouring lane
                // closed if an ItemObs is there. The ±1 index stays in range because the ray
                // toward the outside is skipped on the edge lanes.
                if (canGoLaneState[(int)m_laneController.curLaneType] == 0)
                {
                    if (m_laneController.curLaneType != LaneType.Left)
                    {
                        if (Physics.Raycast(m_trans.position + rayOffset, Vector3.left, out leftHit, 2f, mask))
                        {
                            if (leftHit.collider.CompareTag("ItemObs"))
                            {
                                Debug.Log("左边有野 ： " + leftHit.collider.transform.parent.name);
                                canGoLaneState[(int)m_laneController.curLaneType - 1] = 0;
                            }
                        }
                    }
                    if (m_laneController.curLaneType != LaneType.Right)
                    {
                        if (Physics.Raycast(m_trans.position + rayOffset, Vector3.right, out rightHit, 2f, mask))
                        {
                            if (rightHit.collider.CompareTag("ItemObs"))
                            {
                                Debug.Log("右边有野 ： " + rightHit.collider.transform.parent.name);
                                canGoLaneState[(int)m_laneController.curLaneType + 1] = 0;
                            }
                        }
                    }
                    // The edge lanes can only move to Center. Center prefers Left and otherwise
                    // sends Right without checking that Right is open.
                    switch (m_laneController.curLaneType)
                    {
                        case LaneType.Left:
                            if (canGoLaneState[(int)LaneType.Center] == 1)
                            {
                                m_playerInput.SimulatePlayerInput = PlayerInputType.Right;
                            }
                            else
                            {
                                Debug.Log("我无路可走了啊。");
                            }
                            break;
                        case LaneType.Center:
                            if (canGoLaneState[(int)LaneType.Left] == 1)
                            {
                                m_playerInput.SimulatePlayerInput = PlayerInputType.Left;
                            }
                            else
                            {
                                m_playerInput.SimulatePlayerInput = PlayerInputType.Right;
                            }
                            break;
                        case LaneType.Right:
                            if (canGoLaneState[(int)LaneType.Center] == 1)
                            {
                                m_playerInput.SimulatePlayerInput = PlayerInputType.Left;
                            }
                            else
                            {
                                Debug.Log("我无路可走了啊。");
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // When the current lane is open, the obstacle is passed in place: a second
                    // handleCode character of "3" sends Down, and any other sends Up.
                    if (faceItem.handleCode.Substring(1, 1).CompareTo("3") == 0)
                    {
                        m_playerInput.SimulatePlayerInput = PlayerInputType.Down;
                    }
                    else
                    {
                        m_playerInput.SimulatePlayerInput = PlayerInputType.Up;
                    }
                }
                    
            }        
        }  
    }
}
