/*
 * Fires Animator triggers for a character model and, for the running character, keeps
 * PlayerMoveController's state in step with each action. Init must run first: it finds the child
 * Animator and decides whether states are pushed, and show models only animate. A roll arms a
 * countdown that OnUpdate drains each frame, putting the runner back in Run if it is still rolling
 * when the countdown expires.
 */
using UnityEngine;

/// <summary>
/// 角色动画控制：设置模型 Animator 的触发器。跑酷中的角色（Init(false)）同时推进
/// PlayerMoveController 的移动状态，相当于动画状态机在动作开始和结束时的回调；
/// 展示用的模型（Init(true)，结算、传送门空间）只播放动画。
/// </summary>
public class AnimatorManager : MonoBehaviour
{
    [Header("滑铲动作的时长 (秒)")]
    public float rollTime = 0.8f;

    private Animator animator;
    private bool isShowModel;
    /// <summary>
    /// Seconds left in the current roll; zero or below means no roll is pending, so OnUpdate
    /// returns at once.
    /// </summary>
    private float rollTimer;

    public void Init(bool isShowModel)
    {
        animator = GetComponentInChildren<Animator>();
        this.isShowModel = isShowModel;
        rollTimer = 0;
    }

    /// <summary>
    /// 滑铲动作播完回到跑动。
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        if (rollTimer <= 0)
        {
            return;
        }
        rollTimer -= deltaTime;
        // The state check stops an expired timer from overriding a later state. For example, with
        // rollTime 0.8 and FallDown at 0.5 s, the state stays FallDown when the timer runs out.
        if (rollTimer <= 0 && PlayerController.Instance.playerMoveController.playerState == PlayerMoveController.PlayerMoveState.Roll)
        {
            SetState(PlayerMoveController.PlayerMoveState.Run);
        }
    }

    private void SetState(PlayerMoveController.PlayerMoveState state)
    {
        // Show models leave the shared movement state alone, so a menu model cannot change the
        // runner's state.
        if (!isShowModel)
        {
            PlayerController.Instance.playerMoveController.playerState = state;
        }
    }

    /// <summary>
    /// value 为动作序号，-1 表示随机一个。
    /// </summary>
    private void SetIndex(int value)
    {
        // Random.Range with int bounds excludes its maximum, so -1 picks action 0 or 1.
        animator.SetInteger("ActionIndex", value < 0 ? Random.Range(0, 2) : value);
    }

    public void Idle()
    {
        animator.SetTrigger("Idle");
    }

    public void Run()
    {
        animator.SetTrigger("Run");
        SetState(PlayerMoveController.PlayerMoveState.Run);
    }

    public void Jump(int value)
    {
        SetIndex(value);
        animator.SetTrigger("Jump");
        // Jumping cancels any pending roll countdown, so it cannot switch the jump back to Run.
        rollTimer = 0;
        SetState(PlayerMoveController.PlayerMoveState.Jump);
    }

    public void EndJump()
    {
        animator.SetTrigger("Run");
        SetState(PlayerMoveController.PlayerMoveState.Run);
    }

    public void Roll(int value)
    {
        SetIndex(value);
        animator.SetTrigger("Roll");
        // Restarting the countdown means a second roll lasts a full rollTime from now.
        rollTimer = rollTime;
        SetState(PlayerMoveController.PlayerMoveState.Roll);
    }

    public void QuickRoll()
    {
        animator.SetTrigger("QuickRoll");
        rollTimer = rollTime;
        SetState(PlayerMoveController.PlayerMoveState.Roll);
    }

    public void FallDown()
    {
        animator.SetTrigger("FallDown");
        SetState(PlayerMoveController.PlayerMoveState.FallDown);
    }

    public void TurnLeft()
    {
        animator.SetTrigger("TurnLeft");
    }

    public void TurnRight()
    {
        animator.SetTrigger("TurnRight");
    }

    public void PreFly()
    {
        animator.SetTrigger("PreFly");
    }

    public void Fly()
    {
        animator.SetTrigger("Fly");
    }

    public void FlyLeft()
    {
        animator.SetTrigger("FlyLeft");
    }

    public void FlyRight()
    {
        animator.SetTrigger("FlyRight");
    }

    public void FlyShow()
    {
        animator.SetTrigger("FlyShow");
    }

    /// <summary>
    /// 飞行结束，从空中落回地面。
    /// </summary>
    public void LastFly()
    {
        animator.SetTrigger("LastFly");
        // Landing from flight is reported as FallDown, the same state that FallDown sets.
        SetState(PlayerMoveController.PlayerMoveState.FallDown);
    }

    public void Hurt()
    {
        animator.SetTrigger("Hurt");
    }

    public void HurtInJump()
    {
        animator.SetTrigger("HurtInJump");
    }

    public void DeadWall()
    {
        animator.SetTrigger("DeadWall");
    }

    public void Reborn()
    {
        animator.SetTrigger("Reborn");
        // Clears any roll countdown so a stale roll cannot fire after revival.
        rollTimer = 0;
        SetState(PlayerMoveController.PlayerMoveState.Run);
    }
}
