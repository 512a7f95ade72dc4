/*
 * Empty virtual trigger enter and exit hooks taking a Collider, meant for subclasses.
 */
using UnityEngine;

/// <summary>
/// 用来触发特定的效果，比如出生Section等
/// </summary>
public class RoadTriggerPointBase : MonoBehaviour
{
    public virtual void TriggerPointEnter(Collider col)
    {

    }

    public virtual void TriggerPointExit(Collider col)
    {

    }
}
