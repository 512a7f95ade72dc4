/*
 * Switches player input back to multi-lane when picked up.
 */
using UnityEngine;

public class LaneProp : PropBase
{
    public override void GetItem()
    {
        PlayerController.Instance.playerInputController.SetInputModel(PlayerInputControllor.InputLaneModel.MultiLane);
    }
}
