/*
 * On entering a road trigger, records the road's id in CreateSectionManager. When the road's
 * section id is not -1 and differs from the last one seen, it calls RemoveSectionType once. The
 * same collider hit twice in a row is ignored.
 */
using UnityEngine;

public class SectionCheck : MonoBehaviour {
    private Collider preCollider;
    private RoadBase roadBase;
    private int preSectionId = -1;
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("EnterRoadCollider"))
        {
            if (col == preCollider)
                return;
            preCollider = col;
            roadBase = col.transform.parent.GetComponent<RoadBase>();
            CreateSectionManager.Instance.curRoadIndex = roadBase.roadId;
            if (roadBase.sectionId != -1&&preSectionId!=roadBase.sectionId)
            {
                preSectionId = roadBase.sectionId;
                CreateSectionManager.Instance.RemoveSectionType();
                return;
            }
        }
        else if (col.CompareTag("LeaveRoadCollider"))
        {
            // Leave colliders update preCollider too, so an enter collider met again after a leave
            // collider is processed anew.
            if (col == preCollider)
                return;
            preCollider = col;
            roadBase = col.transform.parent.GetComponent<RoadBase>();
        }
    }
}
