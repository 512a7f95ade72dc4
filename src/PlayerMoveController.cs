/*
 * Moves an endless-runner character each frame and runs a timed flying mode. Tuning values come
 * from a ScriptableObject loaded from Resources. OnUpdate is the per-frame entry: it handles any
 * delayed death, then reads input for lane changes, jumps and rolls, then integrates vertical
 * speed, then moves the CharacterController and advances the fly and after-fly timers. The methods
 * share a few fields: jumpUpSpeed (vertical velocity), laneChangeTimePrecent (lane-change progress
 * from 0 to 1), and playerState, whose every assignment raises moveStateChangeEvent. Init and
 * StartRun must run before OnUpdate, because StartRun fetches the animator and transform control
 * from the current character.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMoveController : MonoBehaviour
{
    /// <summary>
    /// Raised from the playerState setter on every assignment, including reassignment of the same
    /// state.
    /// </summary>
    public System.Action<PlayerMoveState> moveStateChangeEvent;

    public enum FlyType
    {
        NormalFly,
        AdFly,
        ContinueFly,
        RebornSkillFly,
        LastFly,
        TurnDoorFly,
        ADDoubleTimeFly
    }
    public enum PlayerMoveState
    {
        /// <summary>
        /// 默认跑的状态
        /// </summary>
        Run,
        /// <summary>
        /// 跳起的状态
        /// </summary>
        Jump,
        /// <summary>
        /// 屈身快速下滑的状态
        /// </summary>
        Roll,
        /// <summary>
        /// 从台阶上掉下来的状态
        /// </summary>
        FallDown,
        /// <summary>
        /// 飞行
        /// </summary>
        Fly,
        /// <summary>
        /// 死亡
        /// </summary>
        Dead,
        /// <summary>
        /// 眩晕下落
        /// </summary>
        HurtFallDown
    }

    private PlayerMoveState _playerState;
    public PlayerMoveState playerState
    {
        get { return _playerState;  }
        // Invokes the event only when it has subscribers, after the new value is stored, so
        // handlers read the updated state.
        set
        {
            _playerState = value;

            if (moveStateChangeEvent != null)
                moveStateChangeEvent(_playerState);
        }
    }

    /// <summary>
    /// Forward speed in units per second. StartRun, RebornRun, StopFly and LadderSpeed(false) reset
    /// it from the speed-level table, and AddSpeedLevel tweens it.
    /// </summary>
    public float moveSpeed = 10;
    /// <summary>
    /// Game-time step used for movement and gravity. The deltaTime parameter of OnUpdate drives
    /// only the fly and after-fly timers.
    /// </summary>
    private float DeltaTime { get { return SingletonBase<GameTime>.Instance.DeltaTime; } }

    private CharacterController characterController;
    private AnimatorManager playerAnimatorController;
    public PlayerLaneController playerLaneController;
    public PlayerInputControllor playerInputController;
    private PlayerController playerControl;
    private PlayerParticleControl playerParticleControl;

    //角色跳起来的速度与重力
    public float jumpUpSpeed;
    
    /// <summary>
    /// Recomputed every frame while jumping, so this initial value only matters until the first
    /// jump frame.
    /// </summary>
    private float gravity = 15;
    private float gravityUpCal;//跳起来时额外重力变化
    private float gravityDownCal;//下落时，额外重力变化
    /// <summary>
    /// Small downward speed used while grounded, which keeps the controller in contact with the
    /// ground so isGrounded stays true.
    /// </summary>
    private float runDownSpeed = -0.1f;

    /// <summary>
    /// Set by a Down press in mid-jump, so that the next landing plays a quick roll instead of a
    /// normal landing.
    /// </summary>
    private bool isQuickRoll;//快速下滑
    /// <summary>
    /// prePosY and posDeltaY are refreshed at the end of OnUpdate, so posDeltaY holds the previous
    /// frame's vertical movement.
    /// </summary>
    private float prePosY;//上一帧的Y
    private float posDeltaY;//本帧与上一帧Y的差
    /// <summary>
    /// Buffered jump: set by an Up press while airborne in Jump or FallDown, consumed on landing,
    /// and cleared by any input at the start of HandlePlayerAction.
    /// </summary>
    private bool isPreJump;//预行跳起来
    private PlayerMoveData moveConfigData;//移动速度的配置文件
    private Transform selfTran;//角色自身

    /// <summary>
    /// preLaneX is the x where a lane change began; MoveForward lerps from it to the lane's x as
    /// laneChangeTimePrecent rises from 0 to 1.
    /// </summary>
    private float preLaneX;//上一帧道的X位置
    private float laneChangeTimePrecent = 1;//切道的时间比列
    /// <summary>
    /// Length of the downward ray IsPlayerGrounded uses as a fallback when the controller does not
    /// report ground.
    /// </summary>
    private float groundCheckValue = 0.3f;//检查可以跳跃的误差范围
    /// <summary>
    /// Refreshed by GroundRoadLayer; HandlePlayerJumpAndFall compares the current height against it
    /// to pick the step offset.
    /// </summary>
    [HideInInspector] public float lastGroundedY;//上一次触到的y坐标，用于控制角色穿高低平台
    [HideInInspector] public float startJumpY;

    [HideInInspector]
    public bool isDelayDead;//延迟死亡，下坠的时候

    private PathologicalGames.SpawnPool particlePool;
    private PlayerTransformControl transformCon;

    /// <summary>
    /// z at the last score update; MoveForward adds the distance covered since then.
    /// </summary>
    private float playerLastZ;
    /// <summary>
    /// Each lock is cleared five frames after the latest ForbinTurn call by its reset coroutine.
    /// </summary>
    [HideInInspector] public bool isForbidLeft;//禁止左转向
    [HideInInspector] public bool isForbinRight;//禁止右转向

    /// <summary>
    /// Seconds of flight left, counted down in UpdateFly; it may go below zero during the
    /// continue-fly window.
    /// </summary>
    private float flyTime;
    public bool isFly;//是否是飞行模式
    /// <summary>
    /// Lets fly sections be removed only once per flight, when the remaining time drops below 150 /
    /// flySpeed.
    /// </summary>
    private bool isRecycle;//是否需要回收检查点
    /// <summary>
    /// Target height toward which MoveForward lerps the character while flying; StartFly and
    /// ContinueFly also place fly sections at this height.
    /// </summary>
    private float flyHeight = 10;//飞行飞起来的高度
    private float flyHeightSpeed = 10;
    private bool isFlyEndTips;//飞行结束时的提示
    private Material flyMaterial;
    private float flyBrightness;
    private bool isAdFly;//广告飞行
    private bool isContinusFlyEnable;//可能继飞
    public bool isLastFly;//最后一段的飞
    public FlyType flyType;

    /// <summary>
    /// After the last flight ends, these two fields count down the time left before PreDead is
    /// called.
    /// </summary>
    private bool isDelayLastFlyTime;
    private float delayLastFlyTime;
    /// <summary>
    /// Caches sibling components and the shared move config; animator and transform control are
    /// assigned later, in StartRun.
    /// </summary>
    private void Awake()
    {
        selfTran = transform;

        characterController = GetComponent<CharacterController>();
        playerLaneController = GetComponent<PlayerLaneController>();
        playerInputController = GetComponent<PlayerInputControllor>();
        playerControl = GetComponent<PlayerController>();
        playerParticleControl = GetComponent<PlayerParticleControl>();

        moveConfigData = PlayerMoveData.Instance;
    }

    public void Init()
    {
        lastGroundedY = 0;
        // Looks up the particle pool by name; Init must run after the pool manager has registered
        // "ParticlePool".
        particlePool = PathologicalGames.PoolManager.Pools["ParticlePool"];

        isDelayLastFlyTime = false;
    }
    /// <summary>
    /// 开始跑
    /// </summary>
    public void StartRun()
    {
        // 角色检测
        CharacterInstance character = MonoSingletonBase<CharacterShowManager>.Instance.GetCharacter();
        // Taken from whichever character is currently shown, so changing characters needs another
        // StartRun before fly or animation calls.
        transformCon = character.tranControl;
        playerAnimatorController = character.animManager;

        // Restarts at the first speed level; e.g. with speedLevel {10, 12, 15} the run starts at
        // 10.
        moveConfigData.speedLevelIndex = 0;
        moveSpeed = moveConfigData.GetCurLevelSpeed();
        isDelayDead = false;

        playerState = PlayerMoveState.Run;
        laneChangeTimePrecent = 1;
        isForbidLeft = false;
        isForbinRight = false;
        // Baseline for scoring, so only distance travelled from this point is counted.
        playerLastZ = transform.position.z;
        startJumpY = 0;
    }

    //结束跑
    public void EndRun()
    {
        if (isFly)
            StopFly();
        // Stops a running speed tween so it cannot overwrite moveSpeed after the run has ended.
        DOTween.Kill("ChangeMoveSpeedId");
        isPreJump = false;
    }

    //重生逃亡
    public void RebornRun()
    {
        // Unlike StartRun, keeps the current speed level index and restores that level's speed.
        moveSpeed = moveConfigData.GetCurLevelSpeed();
        jumpUpSpeed = runDownSpeed;
        playerAnimatorController.Reborn();
        isDelayDead = false;
        laneChangeTimePrecent = 1;
        isForbidLeft = false;
        isForbinRight = false;
        startJumpY = 0;
    }

    public void ResetToShow()
    {
        playerAnimatorController.Idle();
    }

    /// <summary>
    /// Order matters: input sets lane and jump state, vertical speed is integrated next, and
    /// MoveForward then applies both. While isDelayDead is set, only the death fall and the camera
    /// update run.
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        DelayDeadUpdate();
        if (!isDelayDead)
        {
            PlayerInputType input = playerInputController.CheckInput();

            HandlePlayerAction(input);

            HandlePlayerJumpAndFall();

            MoveForward();
            UpdateFly(deltaTime);
            UpdateTime(deltaTime);
        }
        MonoSingletonBase<PlayerCamera>.Instance.UpdateCamera();
        // Measured after all moves of this frame; IsPlayerRayTouchDown reads it on the next frame.
        posDeltaY = selfTran.position.y - prePosY;
        prePosY = selfTran.position.y;
    }

    //是否处于左右跳跃中
    public bool IsLeftRightJump()
    {
        // Clamp01 in MoveForward ends the progress at exactly 1; any value below the threshold
        // counts as a lane change still in progress.
        if (laneChangeTimePrecent < 0.9999f)
            return true;

        return false;
    }

    //角色玩家行为（每帧检查玩家行为）
    private void HandlePlayerAction(PlayerInputType input)
    {
        // Any input cancels a buffered jump; an Up press in the air sets it again further down.
        if (input != PlayerInputType.None)
            isPreJump = false;

        //左拐
        if (input == PlayerInputType.Left)
        {
            // A blocked turn returns before the sound plays and before any death check.
            if (isForbidLeft)
            {
                Debug.Log("forbin left");
                return;
            }

            //如果是跳起来左右切道，要提前检查下一道是否有障碍物
            if (!IsLeftRightJump())
            {
                // The death check runs only when no lane change is in progress. It is passed the
                // lane the character is leaving, because SetTurnLeft has not run yet.
                playerControl.CheckDeadWhenTurn(true, playerLaneController.curLaneType);
            }

            //切道成功，更换动画和参数
            LaneType types = playerLaneController.SetTurnLeft();
            // Null means there is no lane to move into; the lerp is then not restarted and no
            // animation plays, but the move sound still plays.
            if (types != LaneType.Null)
            {
                preLaneX = selfTran.position.x;
                laneChangeTimePrecent = 0;
            }

            // Picks the animation: turn on the ground, fly-turn while flying, or a yaw while
            // jumping; MoveForward removes the yaw once the lane change finishes.
            if (types != LaneType.Null && IsPlayerGrounded() && !isFly)
            {
                playerAnimatorController.TurnLeft();
            }
            else if (types != LaneType.Null && isFly)
            {
                playerAnimatorController.FlyLeft();
            }
            else if (types != LaneType.Null && playerState == PlayerMoveState.Jump)
            {
                // With turnAngle 30, the body yaws to -30 degrees for a left turn and +30 for a
                // right one.
                selfTran.localRotation = Quaternion.Euler(0, -moveConfigData.turnAngle, 0);
            }

            AudioManager.Instance.PlaySound(SoundName.Move);
        }
        //右拐
        else if (input == PlayerInputType.Right)
        {
            if (isForbinRight)
            {
                Debug.Log("forbin right");
                return;
            }
            //如果是跳起来左右切道，要提前检查下一道是否有障碍物
            if (!IsLeftRightJump())
            {
                // Same check as for the left turn, with false marking the right side.
                playerControl.CheckDeadWhenTurn(false, playerLaneController.curLaneType);
            }
            //切道成功，更换动画和参数
            LaneType types = playerLaneController.SetTurnRight();
            if (types != LaneType.Null)
            {
                preLaneX = selfTran.position.x;
                laneChangeTimePrecent = 0;
            }
                
            if (types != LaneType.Null && IsPlayerGrounded() && !isFly)
            {
                playerAnimatorController.TurnRight();
            }
            else if (types != LaneType.Null && isFly)
            {
                playerAnimatorController.FlyRight();
            }
            else if (types != LaneType.Null && playerState == PlayerMoveState.Jump)
            {
                selfTran.localRotation = Quaternion.Euler(0, moveConfigData.turnAngle, 0);
            }

            AudioManager.Instance.PlaySound(SoundName.Move);
        }
        //下滑
        else if (input == PlayerInputType.Down)
        {
            // Down is ignored while flying or while the camera is still in fly mode.
            if (!isFly && MonoSingletonBase<PlayerCamera>.Instance.curCameraType != PlayerCamera.CameraType.Fly)
            {
                if (playerState == PlayerMoveState.Jump)
                {
                    // Forces a fast drop; with jumpDownSpeed 20 the vertical speed becomes -20
                    // until landing, where isQuickRoll triggers the roll.
                    jumpUpSpeed = -moveConfigData.jumpDownSpeed; //快速跳下去    
                    isQuickRoll = true;
                }
                else
                    playerAnimatorController.Roll(-1);
            }

            AudioManager.Instance.PlaySound(SoundName.Move);
        }
        //向上跳
        else if (input == PlayerInputType.Up)
        {
            if (!isFly && MonoSingletonBase<PlayerCamera>.Instance.curCameraType != PlayerCamera.CameraType.Fly)
            {
                // A fresh jump resets both gravity ramps and records the ground height and start
                // height for the step-offset check.
                if (IsPlayerGrounded())
                {
                    playerAnimatorController.Jump(-1);
                    jumpUpSpeed = moveConfigData.jumpUpInitSpeed;
                    gravityUpCal = 0;
                    gravityDownCal = 0;

                    GroundRoadLayer();
                    startJumpY = selfTran.position.y;
                }
                else if (playerState == PlayerMoveState.Jump || playerState == PlayerMoveState.FallDown)
                {
                    isPreJump = true;
                }
            }

            AudioManager.Instance.PlaySound(SoundName.Move);
        }
    }

    /// <summary>
    /// 角色下落与跳的状态
    /// </summary>
    private void HandlePlayerJumpAndFall()
    {
        //如果是看着跳起的状态，其重力为gravityUp
        if (playerState == PlayerMoveState.Jump)
        {
            // Landing needs ground contact and downward speed; on the first jump frame jumpUpSpeed
            // is positive, so touching ground there does not count as a landing.
            bool isGroundAndUp = IsPlayerGrounded() && jumpUpSpeed < 0;
            if (MonoSingletonBase<PlayerCamera>.Instance.curCameraType == PlayerCamera.CameraType.Fly && isGroundAndUp)
            {
                // Returns the camera to run mode when the character lands while the camera is
                // still in fly mode.
                MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.Run);
            }

            // More than 1.8 above the last ground, a step offset of 0 stops the controller from
            // stepping up onto edges; near the ground it allows 0.5.
            if (selfTran.position.y - lastGroundedY > 1.8f)
            {
                characterController.stepOffset = 0;
            }
            else
            {
                characterController.stepOffset = 0.5f;
            }
            
            // Each landing branch returns early, so gravity is not integrated on the landing
            // frame.
            if (isGroundAndUp && isQuickRoll)
            {
                isQuickRoll = false;
                jumpUpSpeed = runDownSpeed;
                playerAnimatorController.QuickRoll();
                gravity = moveConfigData.gravityUp;
                playerControl.QuickRoll();
                return;
            }
            else if (isGroundAndUp && isPreJump)
            {
                isPreJump = false;
                playerAnimatorController.Jump(-1);
                jumpUpSpeed = moveConfigData.jumpUpInitSpeed;
                gravityUpCal = 0;
                gravityDownCal = 0;
                GroundRoadLayer();
                startJumpY = selfTran.position.y;
                return;
            }
            else if (isGroundAndUp)//角色落地
            {
                jumpUpSpeed = runDownSpeed;
                playerAnimatorController.EndJump();
                gravity = moveConfigData.gravityUp;
                return;
            }
            else if (jumpUpSpeed < moveConfigData.downGravityChangeSpeedThreshold)//如果跳得最高点时，重力比较重，方便跟快地向下移动
            {
                gravityDownCal += moveConfigData.gravityDownChange * DeltaTime;
                gravity = moveConfigData.gravityDown + gravityDownCal;
            }
            else if (jumpUpSpeed <= 0)
            {
                gravity = moveConfigData.gravityHight;
            }
            else
            {
                gravityUpCal += moveConfigData.gravityUpChange * DeltaTime;
                gravity = moveConfigData.gravityUp + gravityUpCal;
            }
            // Velocity only; MoveForward turns it into movement.
            jumpUpSpeed -= (gravity * DeltaTime);

        }
        else if (playerState == PlayerMoveState.Run || playerState == PlayerMoveState.Roll)
        {
            //下坠
            if (!IsPlayerGrounded())
            {
                jumpUpSpeed = -moveConfigData.fallDownSpeed;
                playerAnimatorController.FallDown();
            }
            else
            {
                jumpUpSpeed = runDownSpeed;
            }
        }
        else if (playerState == PlayerMoveState.FallDown)
        {
            // On landing from a fall, a buffered jump takes priority over returning to the run
            // animation.
            if (IsPlayerGrounded() && isPreJump)
            {
                isPreJump = false;
                playerAnimatorController.Jump(-1);
                jumpUpSpeed = moveConfigData.jumpUpInitSpeed;
                gravityUpCal = 0;
                gravityDownCal = 0;
                GroundRoadLayer();
                startJumpY = selfTran.position.y;
            }
            else
            {
                if (IsPlayerGrounded())
                {
                    playerAnimatorController.Run();
                    jumpUpSpeed = runDownSpeed;
                    return;
                }

                jumpUpSpeed = -moveConfigData.fallDownSpeed;
            }
        }
        else if (playerState == PlayerMoveState.HurtFallDown)
        {
            // A hurt fall lasts until ground contact, then plays the hurt animation and sets Run,
            // which raises the state event.
            if (IsPlayerGrounded())
            {
                playerAnimatorController.Hurt();
                jumpUpSpeed = runDownSpeed;
                playerState = PlayerMoveState.Run;
            }
            else
                jumpUpSpeed = -moveConfigData.hurtFallDownSpeed;
        }
    }

    //向前移动
    private void MoveForward()
    {
        // One Move call applies forward and vertical speed together, scaled by the game-time step.
        characterController.Move((Vector3.forward * moveSpeed + Vector3.up * jumpUpSpeed) * DeltaTime);

        // Scores every third frame; deltaZ spans all three frames, so no distance is lost. E.g. z
        // going from 100 to 103 with ScoreMultiple 2 adds 3 to distance and 6 to score.
        if (Time.frameCount % 3 == 0)
        {
            float deltaZ = transform.position.z - playerLastZ;
            SingletonBase<GameData>.Instance.RunDistance += deltaZ;
            float addScore = deltaZ * SingletonBase<GameData>.Instance.ScoreMultiple;
            SingletonBase<GameData>.Instance.ScoreCount += addScore;
            playerLastZ = transform.position.z;
        }

        //飞行角色向上飞一点
        if (isFly)
        {
            // Eases toward flyHeight; at 60 fps with flyHeightSpeed 10, about 17% of the remaining
            // gap closes each frame.
            Vector3 targetpos = selfTran.position;
            targetpos.y = flyHeight;
            selfTran.position = Vector3.Lerp(selfTran.position, targetpos, DeltaTime * flyHeightSpeed);
        }

        //切换道口
        Vector3 posPre = playerLaneController.GetPlayerPosByCurLane(selfTran);
        laneChangeTimePrecent += playerLaneController.changeSpeed * DeltaTime;
        laneChangeTimePrecent = Mathf.Clamp01(laneChangeTimePrecent);
        posPre.x = Mathf.Lerp(preLaneX, posPre.x, laneChangeTimePrecent);
        selfTran.position = posPre;

        //如果不是左右跳跃运行状态，将角色的左右转动角度改成0
        if (!IsLeftRightJump())
        {
            // Clears the yaw applied by a mid-jump lane change once that change is over.
            selfTran.localRotation = Quaternion.identity;
        }

        //角色在跑或滑时，检查下面的层次
        if (playerState == PlayerMoveState.Roll || playerState == PlayerMoveState.Run || LadderChangeSpeed.isLaddering)
        {
            GroundRoadLayer();
        }

        // Snaps the character back up to 0.04 if it sinks below -0.1.
        if (selfTran.position.y < -0.1f)
        {//角色的y不能小于0
            selfTran.position = new Vector3(selfTran.position.x, 0.04f, selfTran.position.z);
        }
    }

    //检查角色是否落地
    public bool IsPlayerGrounded()
    {
        //检查角色脚下是否有可以触碰的物体
        LayerMask mask = 1 << 9;
        // Counts as grounded if the last Move touched ground, or if a 0.3-long downward ray hits
        // layer 9.
        if (characterController.isGrounded || Physics.Raycast(selfTran.position, -Vector3.up, groundCheckValue, mask))
        {
            return true;
        }

        return false;
    }

    //检查角色必须先跳到某些地面时，才可以切斜
    public bool IsPlayerRayTouchDown()
    {
        // Used by DelayDeadUpdate to end the death fall: true when a short ray 0.3 ahead hits
        // layer 9 or 14, or when the height barely changed on the previous frame.
        LayerMask mask = (1 << 9) | (1 << 14);
        if (Physics.Raycast(selfTran.position + selfTran.forward * 0.3f, -Vector3.up, 0.2f, mask))
        {//空气墙
            return true;
        }
        if (Mathf.Abs(posDeltaY) < 0.01f)
        {//在陡坡上走
            return true;
        }

        return false;
    }

    //检查角色脚下是否有可以触碰的物体
    private void GroundRoadLayer()
    {
        LayerMask mask = 1 << 9;
        RaycastHit hit;
        // If nothing on layer 9 lies within 1.9 below, lastGroundedY keeps its previous value.
        if (Physics.Raycast(new Ray(selfTran.position, -Vector3.up), out hit, 1.9f, mask))
        {
            lastGroundedY = hit.point.y;
        }
    }

    /// <summary>
    /// 更换速度
    /// </summary>
    public void AddSpeedLevel()
    {
        // Ignored while flying; StopFly later restores the current level speed directly.
        if (isFly)
            return;

        // Uses the current speed-level index without changing it, and tweens moveSpeed over
        // checkPointAddSpeedTime seconds. The id lets EndRun and StartFly kill the tween.
        float curSpeed = moveConfigData.GetCurLevelSpeed();
        DOTween.To(() => moveSpeed, (r) => moveSpeed = r, curSpeed, moveConfigData.checkPointAddSpeedTime).SetId("ChangeMoveSpeedId");
    }

    //直接切到某Lane上
    public void TurnToLane(LaneType laneType)
    {
        // A forced lane move animates from the current x, like a player turn, but plays no
        // animation and runs no death check.
        preLaneX = selfTran.position.x;
        laneChangeTimePrecent = 0;
        playerLaneController.SetCurLaneType(laneType);
    }

    //眩晕下落
    public void DizzFallDown()
    {
        // Sets the state first, so listeners see HurtFallDown before the animation and speed
        // change.
        playerState = PlayerMoveState.HurtFallDown;
        playerAnimatorController.HurtInJump();
        jumpUpSpeed = moveConfigData.hurtFallDownSpeed;
    }

    //不允许左右冲
    public void ForbinTurn(bool isLeft)
    {
        // Restarting the named coroutine makes repeated calls extend the lock to five frames after
        // the latest call.
        if (isLeft)
        {
            isForbidLeft = true;
            StopCoroutine("IEResetLeft");
            StartCoroutine("IEResetLeft");
        }
        else
        {
            isForbinRight = true;
            StopCoroutine("IEResetRight");
            StartCoroutine("IEResetRight");
        }
    }
    IEnumerator IEResetLeft()
    {
        // yield null waits one frame per iteration, so the lock lasts five frames.
        for (int i = 0; i < 5; ++i)
            yield return null;
        isForbidLeft = false;
    }
    IEnumerator IEResetRight()
    {
        for (int i = 0; i < 5; ++i)
            yield return null;
        isForbinRight = false;
    }

    /// <summary>
    /// 等待死亡
    /// </summary>
    /// <param name="isDizzDead">是不是晕死的</param>
    public void SetupDelayDead(bool isDizzDead)
    {
        // Stops forward motion. isDelayDead makes OnUpdate skip input and movement, leaving only
        // the vertical fall in DelayDeadUpdate, at a negative speed such as -3 or -9.
        selfTran.rotation = Quaternion.identity;
        moveSpeed = 0;
        jumpUpSpeed = PlayerMoveData.Instance.deadFallDownSpeed;
        isDelayDead = true;
        if (isDizzDead && playerState == PlayerMoveState.Jump)
        {
            jumpUpSpeed = PlayerMoveData.Instance.dizzDeadFallDownSpeed;
        }
        else
        {
            jumpUpSpeed = PlayerMoveData.Instance.deadFallDownSpeed;
        }

        // The wall-death animation plays only for a non-dizzy death that happens during a jump.
        if(!isDizzDead && playerState == PlayerMoveState.Jump)
        {
            playerAnimatorController.DeadWall();
        }
    }

    private void DelayDeadUpdate()
    {
        if (!isDelayDead)
            return;

        // FinalDead is called on the first frame the ray or height test reports contact; the fall
        // move still runs that frame.
        if (IsPlayerRayTouchDown())
            playerControl.FinalDead();

        characterController.Move(Vector3.up * jumpUpSpeed * DeltaTime);
    }

    #region 玩家飞行控制
    /// <summary>
    /// 开始飞
    /// </summary>
    public void StartFly(FlyType flyTypeTemp, int timeScale = 1)
    {
        // If already flying, only the remaining time is refreshed; the fly type and all flags stay
        // unchanged.
        if (isFly)
        {
            flyTime = SingletonBase<GameData>.Instance.aircraftTime;
            return;
        }

        playerState = PlayerMoveState.Fly;
        flyType = flyTypeTemp;
        AudioManager.Instance.PlaySound(SoundName.Fly);
        // Spawns the fly section 50 units ahead, at the height the character rises to.
        CreateSectionManager.Instance.CreateFlySection(new Vector3(0, flyHeight, selfTran.position.z + 50));
        playerAnimatorController.PreFly();
        isAdFly = false;
        isLastFly = false;
        isContinusFlyEnable = false;
        // AdFly gets a fixed 8 s. Continue, Last and RebornSkill flights use aircraftTime without
        // the fly animation or screen. Every other type enables continue-fly and scales the time;
        // e.g. aircraftTime 10 with timeScale 2 gives 20.
        switch (flyTypeTemp)
        {
            case FlyType.AdFly://广告飞行在视野很远处开始
                isAdFly = true;
                flyTime = 8f;//广告飞行时间定为8
                playerAnimatorController.Fly();
                MonoSingletonBase<ScreenController>.Instance.Show();
                break;
            case FlyType.ContinueFly://继续飞行
                flyTime = SingletonBase<GameData>.Instance.aircraftTime;
                break;
            case FlyType.LastFly:
                flyTime = SingletonBase<GameData>.Instance.aircraftTime;
                PlayerController.Instance.PreLastFly();
                isLastFly = true;
                break;
            case FlyType.RebornSkillFly:
                flyTime = SingletonBase<GameData>.Instance.aircraftTime;
                break;
            default:
                isContinusFlyEnable = true;
                flyTime = SingletonBase<GameData>.Instance.aircraftTime;
                if (timeScale > 1)
                {
                    flyTime *= timeScale;
                }

                playerAnimatorController.Fly();
                MonoSingletonBase<ScreenController>.Instance.Show();
                break;
        }
        isFly = true;
        SingletonBase<GameData>.Instance.IsAircraft = true;
        isRecycle = true;

        DOTween.Kill("ChangeMoveSpeedId");
        // Last flight runs at double fly speed, e.g. 60 with flySpeed 30, until the end warning in
        // UpdateFly sets it back.
        if (isLastFly)
        {
            moveSpeed = moveConfigData.flySpeed * 2;
        }
        else
        {
            moveSpeed = moveConfigData.flySpeed;
        }
        // Vertical movement during flight comes only from the height lerp in MoveForward; the
        // jump-and-fall handler has no Fly case, so this stays 0.
        jumpUpSpeed = 0;

        MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.Fly);
        transformCon.ShowPiFeng();
        StartCoroutine("IEShowFlyParticle");
        isFlyEndTips = false;

        // sharedMaterial is the asset used by every renderer that shares it, so the shine written
        // to it shows on all of them.
        SkinnedMeshRenderer renderer = transformCon.piFeng.GetComponent<SkinnedMeshRenderer>();
        flyMaterial = renderer.sharedMaterial;

        //----------处理播放时间----------

        if (SingletonBase<GameData>.Instance.totalAircraftTime > flyTime)
        {
            flyTime = SingletonBase<GameData>.Instance.totalAircraftTime;
        }
        SingletonBase<GameData>.Instance.totalAircraftTime = flyTime;
    }

    /// <summary>
    /// 继续飞
    /// </summary>
    public void ContinueFly()
    {
        // Extends only a flight already in progress: it resets the time, allows section removal
        // again, and cancels the end-of-flight shine.
        if (!isFly)
        {
            return;
        }
        isRecycle = true;
        flyTime = SingletonBase<GameData>.Instance.aircraftTime;
        CreateSectionManager.Instance.isEndFlyTime = false;
        CreateSectionManager.Instance.CreateFlySection(new Vector3(0, flyHeight, selfTran.position.z + 50));
        DOTween.Kill("FlyShine");
        isFlyEndTips = false;
        flyMaterial.SetFloat("_AddWhite", 0);
    }

    //等待一定时间再显示飞行时的粒子效果
    private IEnumerator IEShowFlyParticle()
    {
        // Waits 1.133 s after takeoff before showing the fly particles and moving the camera
        // forward; the extra particles and the screen hide apply only to AdFly and NormalFly.
        yield return new WaitForSeconds(1.133f);
        playerParticleControl.ShowParticle(PlayerParticleControl.PlayerParticleType.Fly, 0, selfTran);
        MonoSingletonBase<PlayerCamera>.Instance.FlyForward();
        if (flyType == FlyType.AdFly || flyType == FlyType.NormalFly)
        {
            playerParticleControl.ShowParticle(PlayerParticleControl.PlayerParticleType.AdFly, 0, selfTran);
            MonoSingletonBase<ScreenController>.Instance.Hide();
        }
    }

    //飞机皮肤闪光
    private void FlyShine()
    {
        // Each loop is 0.2 s up to 0.9 and 0.3 s back to 0, so six loops last 3 s, matching the 3
        // s warning window in UpdateFly.
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(DOTween.To(() => flyBrightness, x => flyBrightness = x, 0.9f, 0.2f));
        mySequence.Append(DOTween.To(() => flyBrightness, x => flyBrightness = x, 0, 0.3f));
        mySequence.OnUpdate(() =>
        {
            flyMaterial.SetFloat("_AddWhite", flyBrightness);
        });
        mySequence.SetLoops(6, LoopType.Restart);
        mySequence.SetId("FlyShine");
    }

    //刷新飞行
    private void UpdateFly(float deltaTime)
    {
        if (!isFly)
            return;

        // Under 1 s left, FlyBack is called on every frame.
        flyTime -= deltaTime;
        if (flyTime < 1)
        {
            MonoSingletonBase<PlayerCamera>.Instance.FlyBack();
        }
        // Runs once per flight: drops to normal fly speed and starts the shine.
        if (!isFlyEndTips && flyTime < 3)
        {//飞行快结束时降低速度并闪光提示
            isFlyEndTips = true;
            moveSpeed = moveConfigData.flySpeed;
            FlyShine();
        }

        // With flySpeed 30, fly sections are removed when 5 s remain.
        if (isRecycle && flyTime < 150 / moveConfigData.flySpeed)
        {
            CreateSectionManager.Instance.isEndFlyTime = true;
            CreateSectionManager.Instance.RemoveAllFlySection();
            isRecycle = false;
        }
        GameUIPanel.Instance.AircraftCountDown(flyTime);

        // When the guide state is on for a continue-capable, non-ad flight, the flight goes on
        // until -1 s. There it disables continue, and StopFly runs on the next frame; otherwise
        // the flight stops below 0.
        if (SingletonBase<PlayerGuideData>.Instance.GetUIGuideBuildUpgradeState() && isContinusFlyEnable && !isAdFly)
        {
            if (flyTime < -1)
            {
                isContinusFlyEnable = false;
                Debug.Log("adContinueFly start show");
            }
        }
        else if (flyTime < 0)
        {//并且当广告状态和引导状态都不满足时，结束飞行员
            StopFly();
        }
    }


    /// <summary>
    /// 停止飞
    /// </summary>
    public void StopFly()
    {
        // Ends a flight: it restores audio and speed, arms the after-fly countdown for a last
        // flight, clears nearby items and particles, and resets the stored total time.
        isFlyEndTips = false;
        AudioManager.Instance.PlaySound(SoundName.FlyEnd);
        AudioManager.Instance.StopSound(SoundName.Fly);
        CreateSectionManager.Instance.isEndFlyTime = false;
        playerAnimatorController.LastFly();
        isFly = false;
        SingletonBase<GameData>.Instance.IsAircraft = false;
        
        moveSpeed = moveConfigData.GetCurLevelSpeed();

        // After a last flight during a running game, the character has 1.8 s in the air before
        // UpdateTime calls PreDead.
        if (isLastFly && SingletonBase<GameData>.Instance.IsRunning)
        {//如果飞最后一段，有1.8s可以空中跑
            delayLastFlyTime = 1.8f;
            isDelayLastFlyTime = true;
        }
        // Passes the player's z and a distance of 50 to the section manager.
        CreateSectionManager.Instance.RemoveItemByDistance(playerControl.transform.position.z, 50, true);

        GameUIPanel.Instance.StopAircraftCountDown();



        playerParticleControl.HideParticle(PlayerParticleControl.PlayerParticleType.Fly);
        playerParticleControl.HideParticle(PlayerParticleControl.PlayerParticleType.AdFly);

        SingletonBase<GameData>.Instance.totalAircraftTime = SingletonBase<GameData>.Instance.aircraftTime;
    }

    //刷新时间
    private void UpdateTime(float deltaTime)
    {
        // Pausing freezes the after-fly countdown.
        if (SingletonBase<GameData>.Instance.IsPause)
            return;
        if (isDelayLastFlyTime)
        {
            delayLastFlyTime -= deltaTime;
            if (delayLastFlyTime < 0)
            {
                isDelayLastFlyTime = false;
                DelayLastFlyDead();
            }
        }
    }
    private void DelayLastFlyDead()
    {
        PlayerController.Instance.PreDead();
    }
    private void DelayHidePiFeng()
    {
        transformCon.HidePiFeng();
    }
    #endregion

    /// <summary>
    /// 上坡速度变化
    /// </summary>
    /// <param name="isUp"></param>
    public void LadderSpeed(bool isUp)
    {
        if (isUp)
        {
            // Scales speed by the cosine of the slope; with LadderAngle 60, speed is halved. Each
            // call with true multiplies again, and false restores the level speed.
            moveSpeed *= Mathf.Cos(moveConfigData.LadderAngle / 180 * 3.1415926f);
        }
        else
            moveSpeed = moveConfigData.GetCurLevelSpeed();
    }
}


//-----------------------数据配置文件------------------------
public class PlayerMoveData : ScriptableObject
{
    /// <summary>
    /// Cached asset, loaded on first access; it stays null if no asset exists at the path.
    /// </summary>
    private static PlayerMoveData _instance;
    public static PlayerMoveData Instance
    {
        get
        {
            if (_instance == null)
                _instance = Resources.Load<PlayerMoveData>("Config/Player Move Data");
            return _instance;
        }
    }

    public void RefreshData()
    {
        _instance = Resources.Load<PlayerMoveData>("Player Move Data");
    }

    [Header("跳起来的速度")]
    public float jumpUpInitSpeed = 10;
    [Header("跳起来的重力")]
    public float gravityUp = 25;
    [Header("跳起来的重力变化")]
    public float gravityUpChange;//250 每秒增加量
    [Header("下落速度达到这个值时，改变重力")]
    public float downGravityChangeSpeedThreshold = -0.8f;
    [Header("半空重力")]
    public float gravityHight = 60;//半空重力
    [Header("下落重力")]
    public float gravityDown = 60;//下降重力
    [Header("下降重力变化")]
    public float gravityDownChange;//3000每秒增加量
    [Header("加速下滑的速度")]
    public float jumpDownSpeed = 20;
    [Header("从平台掉落的速度")]
    public float fallDownSpeed = 14;
    [Header("眩晕掉落的速度")]
    public float hurtFallDownSpeed = 14;
    [Header("飞行的速度")]
    public float flySpeed = 30;
    [Header("奖励空间的速度")]
    public float skySpeed = 50;
    /// <summary>
    /// Both death speeds are negative, so SetupDelayDead uses them directly as downward vertical
    /// speed.
    /// </summary>
    [Header("角色死亡下落的速度")]
    public float deadFallDownSpeed = -3;
    [Header("眩晕死亡下落的速度")]
    public float dizzDeadFallDownSpeed = -9;
    [Header("角色左右切道的速度")]
    public float changeLaneSpeed = 8.8f;
    [Space(10)]
    [Header("楼梯角度 （上楼梯减速）")]
    [Range(10, 90)]
    public float LadderAngle = 60;

    /// <summary>
    /// Must hold at least one entry; GetCurLevelSpeed indexes it with speedLevelIndex without a
    /// bounds check.
    /// </summary>
    [Header("速度等级")]
    public float[] speedLevel;
    [HideInInspector]
    public int speedLevelIndex;

    public float GetSpeedByLevel(int level)
    {
        return speedLevel[level];
    }

    public float GetCurLevelSpeed()
    {
        return speedLevel[speedLevelIndex];
    }

    /// <summary>
    /// Stops at the last level; e.g. with three entries the index stays at 2.
    /// </summary>
    public void AddSpeedLevel()
    {
        speedLevelIndex++;
        if (speedLevelIndex >= speedLevel.Length)
            speedLevelIndex = speedLevel.Length - 1;
    }

    [Header("眩晕时间 s")]
    public float DizzTime = 7;

    [Header("检查点加速的时间 (秒)")]
    public float checkPointAddSpeedTime = 8;
    [Header("半空切道 角色转动的角度")]
    public float turnAngle = 30;

    [Header("传送门空间，角色真实的移动速度")]
    public float playerTurnRealMoveSpeed = 80;
    [Header("传送门空间，角色空间的移动速度")]
    public float playerTurnSpaceMoveSpeed = 25;

    [Header("攻击时间")]
    public float attackTime = 1;
    [Header("攻击速度")]
    public float attackSpeed = 10;
}
