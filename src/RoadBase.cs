/*
 * Holds a road piece's ids, scene types, road type and start and end points. Init sets the ids
 * and, for any point left unassigned, finds the child named StartPoint or EndPoint.
 */
using UnityEngine;

public class RoadBase : MonoBehaviour
{
    public int roadId;
    [HideInInspector]
    public int sectionId;

    public SceneType startSceneType;
    public SceneType endSceneType;
    public RoadType roadType;

    //出生点和消亡点
    public Transform startPointTran;
    public Transform endPointTran;

    public virtual void Init(int Id, int sId)
    {
        roadId = Id;
        sectionId = sId;

        if (startPointTran == null)
        {
            startPointTran = transform.Find("StartPoint");
        }
        if (endPointTran == null)
        {
            endPointTran = transform.Find("EndPoint");
        }
    }
}
