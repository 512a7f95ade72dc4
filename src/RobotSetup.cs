/*
 * Turns the player object into a bot. It switches PlayerInputControllor to simulated-only input
 * and creates a child "RobotPlayer" object whose component is wired to the same controllers and
 * the move-state event. It then gives that child a trigger box and a kinematic Rigidbody, so that
 * RobotPlayer's trigger callbacks fire as items pass in front of the player.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof (PlayerController))]
[RequireComponent(typeof (PlayerInputControllor))]
public class RobotSetup : MonoBehaviour
{
    private PlayerController m_playerController;
    private PlayerInputControllor m_playerInput;
    private PlayerLaneController m_laneController;
    private PlayerMoveController m_moveController;
    private RobotPlayer m_robotPlayer;
    Vector3 colliderSize = new Vector3(10, 5, 14);
    BoxCollider m_collider;

    void Start()
    {
        m_playerController = GetComponent<PlayerController>();
        m_moveController = GetComponent<PlayerMoveController>();
        m_playerInput = GetComponent<PlayerInputControllor>();
        m_playerInput.simulateInput = true;
        m_playerInput.touchInput = false;
        m_playerInput.keyInput = false;
        m_laneController = GetComponent<PlayerLaneController>();

        GameObject newGo = new GameObject("RobotPlayer");
        newGo.transform.parent = this.transform;
        newGo.transform.localPosition = Vector3.zero;
        m_robotPlayer = newGo.AddComponent<RobotPlayer>();
        m_robotPlayer.m_laneController = m_laneController;
        m_robotPlayer.m_playerInput = m_playerInput;
        m_robotPlayer.m_playerController = m_playerController;
        m_robotPlayer.rayLength = colliderSize.z;

        // Unsubscribing before subscribing guarantees the handler is registered at most once on
        // this event.
        m_moveController.moveStateChangeEvent -= m_robotPlayer.OnPlayerMoveStateChange;
        m_moveController.moveStateChangeEvent += m_robotPlayer.OnPlayerMoveStateChange;
        m_robotPlayer.Init();

        m_collider = newGo.AddComponent<BoxCollider>();
        // Centering at half height and half depth makes the box start at the player and extend
        // forward. With size (10, 5, 14) the center is (0, 2.5, 7), so the box spans x −5..5, y
        // 0..5 and z 0..14 locally.
        m_collider.center = new Vector3(0, colliderSize.y/2, colliderSize.z/2);
        m_collider.size = colliderSize;
        m_collider.isTrigger = true;
        // Unity raises trigger events only when one of the colliders has a Rigidbody. Making it
        // kinematic with no gravity lets the box simply follow its parent.
        Rigidbody m_rigidbody = newGo.AddComponent<Rigidbody>();
        m_rigidbody.useGravity = false;
        m_rigidbody.isKinematic = true;
    }
}
