/*
 * Receives animation events from the monster model and forwards the ground attack to its parent
 * MonsterItem.
 */
using UnityEngine;

public class MonsterAnimatorEventManager : MonoBehaviour
{
    private MonsterItem monsterItem;
    
    /// <summary>
    /// Must run before any event fires; MonsterAnimatorManager.Init adds this component and calls
    /// it.
    /// </summary>
    public void Init()
    {
        monsterItem = transform.GetComponentInParent<MonsterItem>();
    }

    public void AttackGroundCB()
    {
        monsterItem.ShowAttackPS();
    }
}
