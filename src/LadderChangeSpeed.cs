/*
 * Turns on ladder speed while the player is inside this trigger and turns it off on exit, mirrored
 * in a static flag.
 */
using UnityEngine;

public class LadderChangeSpeed : MonoBehaviour {

    /// <summary>
    /// Shared by every instance, so overlapping ladders clear it on the first exit.
    /// </summary>
    public static bool isLaddering;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && other.GetComponent<PlayerController>() != null)
        {
            PlayerController.Instance.playerMoveController.LadderSpeed(true);
            isLaddering = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && other.GetComponent<PlayerController>() != null)
        {
            PlayerController.Instance.playerMoveController.LadderSpeed(false);
            isLaddering = false;
        }
    }

}
