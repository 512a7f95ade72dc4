/*
 * Drives one runner through a run. The game calls Init once to collect the sibling controllers and
 * record the collider's running shape, then StartRun at the start of each run, then OnUpdate every
 * frame with its own deltaTime. Trigger contacts go through OnTriggerEnter to either HitObstacle
 * or GetProp. The flags isDead, isDizz and dizzTime, together with turnFromLane, decide whether a
 * hit stuns, kills or is ignored. A fatal hit goes to PreDead, then to FinalDead once the fall is
 * done, and FinalDead either revives at once through Reborn or opens the revive panel. Init must
 * run first, because the run, update and collision paths all use the references it fills.
 */
using UnityEngine;

/// <summary>
/// 跑酷角色总控：持有移动、切道、输入、道具、特效各控制器，处理与道具/障碍的碰撞、眩晕、死亡与复活。
/// 角色物体来自 Resources "Scene/Player"（场景中没有时由 Instance 创建）。
/// </summary>
public class PlayerController : MonoBehaviour
{
    private static PlayerController instance;
    public static PlayerController Instance
    {
        get
        {
            if (instance == null)
            {
                // When the prefab is active, Instantiate runs the new object's Awake before
                // returning, so instance already holds this component when the assignment runs.
                // Init is not called here, so the caller still has to call it.
                instance = Instantiate(Resources.Load<GameObject>("Scene/Player")).GetComponent<PlayerController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Filled by Init from components on the same GameObject; they stay null until Init has run.
    /// </summary>
    [HideInInspector] public PlayerMoveController playerMoveController;
    [HideInInspector] public PlayerParticleControl playerParticle;
    [HideInInspector] public Transform selfTran;

    [HideInInspector] public PlayerInputControllor playerInputController;
    [HideInInspector] public PlayerLaneController playerLaneController;
    [HideInInspector] public PlayerPropControl playerPropController;

    [Header("开跑时的位置")]
    public Vector3 startPos = Vector3.zero;
    [Header("滑铲时碰撞体的高度")]
    public float rollHeight = 0.8f;
    [Header("复活时清除前方道具的距离")]
    public float rebornClearDistance = 30;

    private CharacterController characterController;
    /// <summary>
    /// The collider's height and center as authored, read once in Init and put back whenever the
    /// move state leaves Roll.
    /// </summary>
    private float runHeight;
    private Vector3 runCenter;

    private bool isDead;//已撞上，正在倒下或已死亡
    private bool isDizz;//眩晕中，再撞一次就死亡
    /// <summary>
    /// Seconds of stun left. It is set to PlayerMoveData.Instance.DizzTime on a side hit and
    /// counted down in OnUpdate only while not dead.
    /// </summary>
    private float dizzTime;
    private LaneType turnFromLane = LaneType.Center;//切道前所在的道，侧撞时弹回

    private void Awake()
    {
        // Only the first instance to wake is kept; a later PlayerController leaves the field as it
        // is.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Init()
    {
        selfTran = transform;
        characterController = GetComponent<CharacterController>();
        playerMoveController = GetComponent<PlayerMoveController>();
        playerParticle = GetComponent<PlayerParticleControl>();
        playerInputController = GetComponent<PlayerInputControllor>();
        playerLaneController = GetComponent<PlayerLaneController>();
        playerPropController = GetComponent<PlayerPropControl>();

        // These are read before any state change can shrink the collider, so the stored values are
        // the running shape.
        runHeight = characterController.height;
        runCenter = characterController.center;

        // Removing the handler first keeps exactly one subscription when Init is called again;
        // removing a handler that is not attached does nothing.
        playerMoveController.moveStateChangeEvent -= OnMoveStateChange;
        playerMoveController.moveStateChangeEvent += OnMoveStateChange;
        playerMoveController.Init();
    }

    /// <summary>
    /// 回到起点中道，重置状态，再让各控制器开始（它们从 CharacterShowManager 取当前角色）。
    /// </summary>
    public void StartRun()
    {
        isDead = false;
        // EndDizz also hides a dizziness effect left over from the previous run.
        EndDizz();
        selfTran.position = startPos;
        selfTran.rotation = Quaternion.identity;
        playerLaneController.SetCurLaneType(LaneType.Center);
        turnFromLane = LaneType.Center;
        playerInputController.ResetInput();
        playerInputController.isCanTouch = true;

        // The sub-controllers start only after position, lane and input are reset.
        playerMoveController.StartRun();
        playerPropController.StartRun();
        playerParticle.StartRun();
    }

    public void OnUpdate(float deltaTime)
    {
        // The move controller keeps updating after death so the fall can play out and reach
        // FinalDead; everything below stops while isDead is set.
        playerMoveController.OnUpdate(deltaTime);
        if (isDead)
        {
            return;
        }
        playerPropController.OnUpdate(deltaTime);
        MonoSingletonBase<CharacterShowManager>.Instance.GetCharacter().animManager.OnUpdate(deltaTime);

        if (isDizz)
        {
            // Example: with DizzTime 2 and frames of 0.5 s, dizzTime reaches 0 on the fourth
            // update and the stun ends. Time spent dead is not counted.
            dizzTime -= deltaTime;
            if (dizzTime <= 0)
            {
                EndDizz();
            }
        }
    }

    /// <summary>
    /// True from PreDead until Reborn or StartRun clears it.
    /// </summary>
    public bool IsDeadState()
    {
        return isDead;
    }

    public void ShowSpeedLine()
    {
        playerParticle.ShowParticle(PlayerParticleControl.PlayerParticleType.SpeedLine, 0, selfTran);
    }

    public void SetAnimSpeed(int value)
    {
        // GetComponentsInChildren without includeInactive finds only Animators on active objects,
        // this one included, so an object switched on later keeps its own speed. The int argument
        // allows whole speeds only, for example 0 to freeze and 1 for normal.
        Animator[] animators = GetComponentsInChildren<Animator>();
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].speed = value;
        }
    }

    //滑铲时压低碰撞体，可以从高处的障碍下穿过
    private void OnMoveStateChange(PlayerMoveController.PlayerMoveState state)
    {
        if (state == PlayerMoveController.PlayerMoveState.Roll)
        {
            characterController.height = rollHeight;
            // The capsule's bottom is center.y minus half the height, so centering at rollHeight /
            // 2 keeps the bottom at local y 0. With 0.8 the collider spans 0 to 0.8; x and z stay
            // as authored.
            characterController.center = new Vector3(runCenter.x, rollHeight / 2, runCenter.z);
        }
        else
        {
            // Every state other than Roll, Jump and Dead included, restores the running shape.
            characterController.height = runHeight;
            characterController.center = runCenter;
        }
    }

    #region 碰撞
    private void OnTriggerEnter(Collider col)
    {
        // Once dead, later triggers during the fall are ignored, so one crash is never handled
        // twice.
        if (isDead)
        {
            return;
        }
        ItemColliderType colliderType = col.GetComponent<ItemColliderType>();
        if (colliderType == null)
        {
            return;
        }
        // GetComponentInParent checks the collider's own object first and then its parents, so the
        // part that was hit can be a child of the item.
        ItemBase item = col.GetComponentInParent<ItemBase>();
        if (item == null)
        {
            return;
        }

        // Left and right side hits differ only in isLeftSide. Collider types not listed here fall
        // through with no effect.
        switch (colliderType.colType)
        {
            case ItemColliderType.ColType.Front:
                HitObstacle(item, false, false);
                break;
            case ItemColliderType.ColType.LeftSide:
                HitObstacle(item, true, true);
                break;
            case ItemColliderType.ColType.RightSide:
                HitObstacle(item, true, false);
                break;
            case ItemColliderType.ColType.Prop:
                GetProp(item);
                break;
        }
        //Above、RoadAbove 是障碍物顶面（Ground 层的实体碰撞体），角色落在上面跑；JumpCheck 由 JumpCheck 自己处理
    }

    /// <summary>
    /// 正面撞上死亡，侧面撞上弹回原道并眩晕（眩晕中再撞则死亡）。飞行时无视障碍，护盾抵消一次碰撞并击碎障碍。
    /// </summary>
    private void HitObstacle(ItemBase item, bool isSide, bool isLeftSide)
    {
        // Flight is checked before the shield, so flying through an obstacle does not use up the
        // shield.
        if (playerMoveController.isFly)
        {
            return;
        }
        // The shield absorbs any hit, front or side, including one that would kill during a stun.
        if (SingletonBase<GameData>.Instance.IsProtectShield)
        {
            playerPropController.StopProtectShield();
            item.Hide();
            return;
        }
        // A hit while stunned is fatal even from the side. isDizz is still set when PreDead passes
        // it on to SetupDelayDead.
        if (!isSide || isDizz)
        {
            PreDead();
            return;
        }

        //撞在左侧面是从左边切过来的，弹回原道并暂时禁止再往这边切
        playerMoveController.TurnToLane(turnFromLane);
        playerMoveController.ForbinTurn(!isLeftSide);
        isDizz = true;
        // A side hit only gets here when not stunned, so the timer always restarts from the full
        // DizzTime.
        dizzTime = PlayerMoveData.Instance.DizzTime;
        playerParticle.ShowParticle(PlayerParticleControl.PlayerParticleType.Dizziness, 0, selfTran);
        // Only the Jump state calls DizzFallDown; other states keep their motion after being
        // pushed back.
        if (playerMoveController.playerState == PlayerMoveController.PlayerMoveState.Jump)
        {
            playerMoveController.DizzFallDown();
        }
    }

    /// <summary>
    /// 道具自己处理拾取（GetItem），道具 id 即 PropType 的道具再生效对应的能力。
    /// </summary>
    private void GetProp(ItemBase item)
    {
        // GetItem runs for every prop collider, before the id is checked.
        item.GetItem();
        switch ((PropType)item.id)
        {
            case PropType.Magnet:
                playerPropController.StartMagnet();
                break;
            case PropType.Shield:
                playerPropController.StartProtectShield();
                break;
            case PropType.DoubleEnergy:
                playerPropController.StartDoubleCoin(false);
                break;
            case PropType.DoubleScore:
                playerPropController.StartDoubleScore();
                break;
            case PropType.Aircraft:
                playerMoveController.StartFly(PlayerMoveController.FlyType.NormalFly);
                break;
            // An id outside these five cases returns here. Such an item gets GetItem but is
            // neither hidden nor given PropEffect.
            default:
                return;
        }
        item.Hide();
        playerPropController.PropEffect();
    }

    /// <summary>
    /// 切道前记下所在的道，侧面撞上时弹回这里。
    /// </summary>
    public void CheckDeadWhenTurn(bool isLeft, LaneType curLaneType)
    {
        // The lane is kept until the next turn, and StartRun resets it to Center.
        turnFromLane = curLaneType;
    }
    #endregion

    #region 眩晕、冲击波、最后飞行
    /// <summary>
    /// Also called when not stunned (StartRun, Reborn, PreLastFly); then it just clears the flag
    /// and hides the effect again.
    /// </summary>
    public void EndDizz()
    {
        isDizz = false;
        playerParticle.HideParticle(PlayerParticleControl.PlayerParticleType.Dizziness);
    }

    /// <summary>
    /// 空中下滑落地发出冲击波，扫清前方攻击范围内的道具和障碍（其中的怪物算作击中）。
    /// </summary>
    public void QuickRoll()
    {
        AudioManager.Instance.PlaySound(SoundName.AttackWave);
        MonoSingletonBase<PlayerCamera>.Instance.ShakeCamera();
        // Example: attackSpeed 20 and attackTime 0.5 give a 10-unit sweep, measured from the
        // player's current z.
        float distance = PlayerMoveData.Instance.attackSpeed * PlayerMoveData.Instance.attackTime;
        CreateSectionManager.Instance.RemoveItemByDistance(selfTran.position.z, distance, true);
        SingletonBase<GameData>.Instance.SlidCrash += 1;
    }

    public void PreLastFly()
    {
        EndDizz();
    }
    #endregion

    #region 死亡与复活
    /// <summary>
    /// 撞上：停下并倒地，落地后 PlayerMoveController 调 FinalDead。
    /// </summary>
    public void PreDead()
    {
        // HitObstacle can call this more than once for one crash. The guard makes every call after
        // the first do nothing until Reborn or StartRun.
        if (isDead)
        {
            return;
        }
        // Set first, so OnTriggerEnter and OnUpdate stop handling hits, props and the stun timer
        // at once.
        isDead = true;
        playerInputController.ResetInput();
        playerMoveController.SetupDelayDead(isDizz);
        playerMoveController.playerState = PlayerMoveController.PlayerMoveState.Dead;
        MonoSingletonBase<PlayerCamera>.Instance.ShakeCamera();
    }

    /// <summary>
    /// 倒地：游戏停下。有本局的免费复活次数时直接复活，用完后再用月卡当天的免费复活，
    /// 都没有时打开复活界面（倒计时结束进结算）。
    /// </summary>
    public void FinalDead()
    {
        // GameData.IsDead is a second guard, separate from isDead, so FinalDead acts once per
        // death; Reborn clears both.
        if (SingletonBase<GameData>.Instance.IsDead)
        {
            return;
        }
        SingletonBase<GameData>.Instance.IsDead = true;

        // The run's free revives are used first. With FreeRebornCount 1, it drops to 0 and the
        // player revives, and the next death asks PlayerShopData.FreeReborn instead.
        if (SingletonBase<GameData>.Instance.FreeRebornCount > 0)
        {
            SingletonBase<GameData>.Instance.FreeRebornCount -= 1;
            Reborn();
            return;
        }
        if (SingletonBase<PlayerShopData>.Instance.FreeReborn())
        {
            Reborn();
            return;
        }
        // Both dead flags stay set while the panel is open, so props, animation and the stun timer
        // stay stopped until Reborn runs.
        UIManager.Instance.ShowPanel(PanelType.RebornPanel);
    }

    /// <summary>
    /// 复活：清掉前方的障碍，从原地继续跑。
    /// </summary>
    public void Reborn()
    {
        isDead = false;
        EndDizz();
        SingletonBase<GameData>.Instance.IsDead = false;
        SingletonBase<GameData>.Instance.IsPause = false;
        // rebornTimes and UseReborn both go up by one for every revive, free or not.
        SingletonBase<GameData>.Instance.rebornTimes++;
        SingletonBase<GameData>.Instance.UseReborn += 1;

        // Items from the player's z over rebornClearDistance (30 by default) are removed before
        // running resumes.
        CreateSectionManager.Instance.RemoveItemByDistance(selfTran.position.z, rebornClearDistance, true);
        playerInputController.ResetInput();
        playerMoveController.RebornRun();
    }
    #endregion
}
