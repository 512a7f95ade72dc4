/*
 * Holds the x positions of three lanes and the player's current lane, using (int)LaneType directly
 * as the index into lanePosArray and laneEnable. SetTurnLeft and SetTurnRight step that index by
 * one, refusing steps past either end or into a disabled lane. GetLanePos turns a lane into an x
 * coordinate, and MoveLane slides all three positions sideways by one lane width.
 */
using UnityEngine;

/// <summary>
/// 规定了三条赛道的X坐标
/// </summary>
public class PlayerLaneController : MonoBehaviour
{
    /// <summary>
    /// Indices 0 to 2, spaced laneWidth apart; MoveLane changes these values at run time.
    /// </summary>
    [HideInInspector] public float[] lanePosArray = {-1.8f, 0, 1.8f}; //道路坐标
    /// <summary>
    /// Checked only by the turn methods; a disabled lane can still be set through SetCurLaneType or
    /// read by GetLanePos.
    /// </summary>
    bool[] laneEnable = new bool[3] {true, true, true}; //道路的是否能跳转
    public readonly float laneWidth = 1.8f; //每条道路的宽度
    public LaneType curLaneType = LaneType.Center; //当前所在的赛道

    [Header("左右切道速度")] public float changeSpeed = 10f;


    private void OnEnable()
    {
        // Overwrites the Inspector value each time the component is enabled.
        changeSpeed = PlayerMoveData.Instance.changeLaneSpeed;
    }

    public void SetLaneEnable(bool left, bool center, bool right)
    {
        laneEnable[0] = left;
        laneEnable[1] = center;
        laneEnable[2] = right;
    }

    public void MoveLane(bool isLeft)
    {
        // Example: MoveLane(true) turns {-1.8, 0, 1.8} into {-3.6, -1.8, 0}, while curLaneType
        // keeps its index, so the player's lane x shifts with it.
        var offset = isLeft ? -laneWidth : laneWidth;
        for (int i = 0; i < lanePosArray.Length; i++)
        {
            lanePosArray[i] += offset;
        }
    }

    public void SetCurLaneType(LaneType laneType)
    {
        curLaneType = laneType;
    }

    public LaneType SetTurnLeft()
    {
        var laneIndex = (int) curLaneType;
        // At index 0 there is no lane further left, so Null is returned and curLaneType stays
        // unchanged.
        if (laneIndex <= 0)
        {
            return LaneType.Null;
        }
        else
        {
            if (!laneEnable[laneIndex - 1])
            {
                return LaneType.Null;
            }

            curLaneType = (LaneType) (laneIndex - 1);

            return curLaneType;
        }
    }

    public LaneType SetTurnRight()
    {
        var laneIndex = (int) curLaneType;
        if (laneIndex >= lanePosArray.Length - 1)
        {
            return LaneType.Null;
        }
        else
        {
            if (!laneEnable[laneIndex + 1])
            {
                return LaneType.Null;
            }

            curLaneType = (LaneType) (laneIndex + 1);
        }

        return curLaneType;
    }

    public float GetLanePos(LaneType laneType)
    {
        var laneIndex = (int) laneType;
        if (laneIndex < 0 || laneIndex > lanePosArray.Length - 1)
        {
            Debug.Log("out of range laneType" + laneType.ToString());
            return float.MaxValue;
        }

        return lanePosArray[laneIndex];
    }

    public Vector3 GetPlayerPosByLane(Transform playerTran, LaneType lane)
    {
        var pos = playerTran.position;
        pos.x = GetLanePos(lane);
        return pos;
    }

    public Vector3 GetPlayerPosByCurLane(Transform playerTran)
    {
        return GetPlayerPosByLane(playerTran, curLaneType);
    }

    /// <summary>
    ///     拿到当前的车道的Pos X值
    /// </summary>
    /// <returns></returns>
    public float GetPosXByCurLane()
    {
        return GetLanePos(curLaneType);
    }

    public LaneType GetItemLaneType(float itemPosX)
    {
        float centerLaneX = GetLanePos(LaneType.Center);
        // Split points sit half a lane from the center lane's current x. With center 0 and width
        // 1.8, x below -0.9 is Left, x above 0.9 is Right, and exactly -0.9 or 0.9 counts as
        // Center.
        if (itemPosX < centerLaneX - laneWidth / 2f)
        {
            return LaneType.Left;
        }
        else if (itemPosX > centerLaneX + laneWidth / 2f)
        {
            return LaneType.Right;
        }

        return LaneType.Center;
    }
}
