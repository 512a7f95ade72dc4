/*
 * Increments GameData's SkipRoadblocks when the player enters this trigger while not grounded.
 */
using UnityEngine;

public class JumpCheck : MonoBehaviour
{
    private ItemBase itemBase;

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player") && !PlayerController.Instance.playerMoveController.IsPlayerGrounded()) {
            SingletonBase<GameData>.Instance.SkipRoadblocks++;
            itemBase = transform.parent.GetComponent<ItemBase>();
        }
    }
}
