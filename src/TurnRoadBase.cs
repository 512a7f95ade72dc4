/*
 * A road that, after the base lookups, also finds a TurnEndPoint child when it is unassigned.
 */
using UnityEngine;

public class TurnRoadBase : RoadBase
{
    public Transform turnEndPointTran;

    public override void Init(int Id, int sId)
    {
        base.Init(Id, sId);
        if (turnEndPointTran == null)
        {
            turnEndPointTran = transform.Find("TurnEndPoint");
        }
    }
}
