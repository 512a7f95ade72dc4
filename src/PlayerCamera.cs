/*
 * Drives the gameplay camera that follows the player. Init runs once, then an outside caller calls
 * UpdateCamera every frame, which returns early while an Animator drives the camera. Otherwise it
 * eases X toward the player's lane position, lerps Y toward a height capped above the last
 * grounded Y, and sets Z directly. SetCameraType loads a position, angle and field-of-view preset
 * from CameraPosData, and a switch between Run and SingleRun starts a short, accelerating blend
 * that UpdateCamera carries out. Unity's own Update runs a frame-counted shake around
 * curCameraPos, while FlyForward and FlyBack use DOTween to tween the Z offset and field of view.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 游戏临时摄像机
/// </summary>
public class PlayerCamera : MonoSingletonBase<PlayerCamera>
{
    /// <summary>
    /// 镜头拍摄类型
    /// </summary>
    public enum CameraType
    {
        Run,        //单纯的跑动
        Fly,        //飞行
        SingleRun,  //单车跑动
    }
    /// <summary>
    /// 摄像机当前类型
    /// </summary>
    public PlayerCamera.CameraType curCameraType = PlayerCamera.CameraType.Run;

    /// <summary>
    /// Offset added to the player's position to get the follow target. SetCameraType overwrites it
    /// from a preset, and FlyPosUpdate overwrites its Z during the fly tweens.
    /// </summary>
    public Vector3 pos = new Vector3(0, 4.2f, -7.5f);            //摄像机坐标
    public Vector3 angle = new Vector3(14, 0, 0);               //摄像机角度
    /// <summary>
    /// Stored target field of view. Changing it alone does nothing: only SetCameraChangeType and
    /// FlyPosUpdate copy it to the Camera component.
    /// </summary>
    public float fieldOfView = 35;                              //视角
    [Space(10)]
    [Header("镜头左右移动速度")]
    public float changeSpeed = 5;                          //摄像机左右移动速度
    [Header("镜头上下移动速度")]
    public float changeYSpeed = 2;                          //摄像机上下移动速度
    [Header("镜头左右偏移")]
    public float leftRightOffset = 0;                               //左右偏移
    public Transform playerTran;                                    //玩家位置
    public bool isXOffset = true;

    /// <summary>
    /// 转门特效PS
    /// </summary>
    public ParticleSystem turnDoorPS;
    public ParticleSystem clearPS;
    public ParticleSystem changeScenePS;

    public Camera playerCamera;                                     //摄像机组件
    private Animator cameraAnimator;                                //摄像机动画部件
    /// <summary>
    /// While true, UpdateCamera returns at once and leaves the transform to the Animator. Init
    /// resets it to false.
    /// </summary>
    public bool isUsingAnimatorFollowing = false;                   //用的动画系统驱动镜头移动, 停止自己计算

    private Transform selfTran;                                     //摄像机transform
    private Vector3 targetPos;                                      //摄像机需要移动的目标位置
    private Vector3 targetAngle;                                    //摄像机目的朝向

    private PlayerLaneController playerLaneController;              //玩家分线控制

    //抖动摄像机
    private int shakeFrameCount = 8;                                //摄像机总共抖动帧数
    private int shakeInterval = 3;                                  //摄像机抖动间隔
    private float shakeScale = 0.3f;                                //摄像机抖动幅度
    private bool isShakeCamera = false;
    private int shakeFrameCal;
    private Vector3 cameraOrigPos;
    /// <summary>
    /// Last unshaken position written by UpdateCamera or an enter blend. The shake jitters around
    /// it and restores it at the end. Fly mode returns before updating it.
    /// </summary>
    private Vector3 curCameraPos;

    //计算坐标
    private float targetX;
    private float targetY;
    private float targetZ;
    private float speedPrecent;
    private float changeX;

    //入场特殊变化
    private bool isUpdateEnterSingle;
    private bool isUpdateEnterNormal;
    /// <summary>
    /// Lerp factor for the enter blends. It grows by 0.15 each blended frame and is reset to the
    /// Orig value when a blend ends.
    /// </summary>
    private float updateEnterChangeSpeed = 0.1f;
    private float updateEnterChangeSpeedOrig = 0.1f;

    public override void Init()
    {
        selfTran = this.transform;
        playerCamera = this.GetComponent<Camera>();
        cameraAnimator = this.GetComponent<Animator>();
        playerLaneController = PlayerController.Instance.playerLaneController;
        playerTran = PlayerController.Instance.transform;
        isUsingAnimatorFollowing = false;
        // The enum value is used directly as an index into farClipPlaneArr. StartRun later
        // replaces the Null entry with the device's level.
        SetFarClipPlane(DeviceQualityLevel.Null);
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        //数据配置
        ShowCameraConfigure data = CameraPosData.Instance.gameCamConfig;
        // Uses the Run preset's position as an absolute world position, not relative to the
        // player.
        selfTran.position = data.showPos;
        selfTran.localRotation = Quaternion.Euler(data.showRotation);
        playerCamera.fieldOfView = data.showFieldOfView;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    //开始跑动
    public void StartRun()
    {
        SetCameraType(PlayerCamera.CameraType.Run);
        isXOffset = true;
        //调整摄像机远近
        SetFarClipPlane(SingletonBase<QualitySetting>.Instance.CurDeviceQualityLevel);
    }

    //设置摄像机拍摄远近
    public void SetFarClipPlane(DeviceQualityLevel level)
    {
        playerCamera.farClipPlane = SectionSettingData.Instance.farClipPlaneArr[(int)level];
    }

    /// <summary>
    /// 摄像机本体每帧更新
    /// </summary>
    public void UpdateCamera()
    {
        //如果是动画驱动, 那么越过
        if (this.isUsingAnimatorFollowing)
        {
            return;
        }
        targetPos = playerTran.position + pos;
        // When the player is alive and the type is not SingleRun, target X is replaced by the
        // current lane's X from the lane controller. Otherwise the player's own X plus the offset
        // is kept.
        if (!SingletonBase<GameData>.Instance.IsDead && curCameraType != PlayerCamera.CameraType.SingleRun)
        {
            //针对当前X呈一定比例的缓慢变化
            targetPos.x = playerLaneController.GetPosXByCurLane();
            if (isXOffset)
            {
                if (playerLaneController.curLaneType == LaneType.Left)
                {
                    targetPos.x += leftRightOffset;
                }
                else if (playerLaneController.curLaneType == LaneType.Right)
                {
                    targetPos.x -= leftRightOffset;
                }
            }
        }
        if (curCameraType == PlayerCamera.CameraType.SingleRun)
        {
            // SingleRun moves at full changeSpeed, with no distance factor.
            speedPrecent = 1;
        }
        else
        {
            // Speed factor peaks at half a lane from the target and falls off linearly either
            // side to 0.5 at a gap of 0 or one lane. Farther than one lane it stays at 0.5, so the
            // camera still catches up after two quick lane changes.
            speedPrecent = Mathf.Abs(selfTran.position.x - targetPos.x) / playerLaneController.laneWidth - 0.5f;
            // Example with laneWidth 2: a gap of 1 gives 0, so the factor is 1; a gap of 0.4 gives
            // 0.3, so 0.7; a gap of 3 gives 1, so 0, clamped to 0.5.
            speedPrecent = 1 - Mathf.Abs(speedPrecent);
            speedPrecent = Mathf.Clamp(speedPrecent, 0.5f, 1f);
        }
        changeX = 0;
        // X moves by a fixed step and is clipped so it lands exactly on the target. Example:
        // changeSpeed 5, smoothDeltaTime 0.02 and factor 1 give a step of 0.1, but when 0.05 from
        // the target the step becomes 0.05.
        if (selfTran.position.x < targetPos.x)
        {
            changeX = changeSpeed * Time.smoothDeltaTime * speedPrecent;                             //每帧变化值
            changeX = ((selfTran.position.x + changeX > targetPos.x) ? (targetPos.x - selfTran.position.x) : changeX);  //超出目标值截取
        }
        else if (selfTran.position.x > targetPos.x)
        {
            changeX = -changeSpeed * Time.smoothDeltaTime * speedPrecent;                                       //每帧变化值
            changeX = ((selfTran.position.x + changeX < targetPos.x) ? (targetPos.x - selfTran.position.x) : changeX);  //超出目标值截取
        }
        targetX = selfTran.position.x + changeX;
        if (curCameraType == PlayerCamera.CameraType.Fly)
        {
            // Fly mode takes Y and Z straight from the target and skips the enter blends and the
            // rotation update.
            selfTran.position = new Vector3(targetX, targetPos.y, targetPos.z);
            return;
        }
        //计算Y轴
        targetPos.y = Mathf.Min(PlayerController.Instance.playerMoveController.lastGroundedY + this.pos.y, targetPos.y);
        // Mathf.Lerp clamps its factor to 1, so a very long frame snaps straight to the target.
        targetY = Mathf.Lerp(selfTran.position.y, targetPos.y, changeYSpeed * Time.smoothDeltaTime);
        targetZ = targetPos.z;
        // An active enter blend replaces the normal write with a full-vector lerp until the camera
        // is within 0.2 units.
        if (isUpdateEnterSingle)
        {
            UpdateEnterSingle();
        }
        else if (isUpdateEnterNormal)
        {
            UpdateEnterNormal();
        }
        else
        {
            curCameraPos = new Vector3(targetX, targetY, targetZ);
            selfTran.position = curCameraPos;
            selfTran.localRotation = Quaternion.Lerp(selfTran.localRotation, Quaternion.Euler(angle), Time.smoothDeltaTime);
        }
    }

    private void UpdateEnterSingle()
    {
        // This local hides the field and uses the lane target X rather than the stepped targetX,
        // so the blend itself does the X easing.
        Vector3 targetPos = new Vector3(this.targetPos.x, targetY, targetZ);
        curCameraPos = Vector3.Lerp(selfTran.position, targetPos, updateEnterChangeSpeed * Time.smoothDeltaTime);
        selfTran.position = curCameraPos;
        selfTran.localRotation = Quaternion.Lerp(selfTran.localRotation, Quaternion.Euler(angle), updateEnterChangeSpeed * Time.smoothDeltaTime);
        // Growing the factor by 0.15 per frame speeds the blend up over time: starting from 0.1 it
        // reaches 1.6 after ten frames.
        updateEnterChangeSpeed += 0.15f;
        // Once within 0.2 units, the flag is cleared and the factor is restored for the next
        // blend.
        if (Vector3.Distance(selfTran.position, targetPos) < 0.2f)
        {
            isUpdateEnterSingle = false;
            updateEnterChangeSpeed = updateEnterChangeSpeedOrig;
        }
    }

    private void UpdateEnterNormal()
    {
        Vector3 targetPos = new Vector3(this.targetPos.x, targetY, targetZ);
        // Like UpdateEnterSingle, but the position speed is multiplied by speedLevelIndex + 1; for
        // example, index 2 triples it. Rotation speed is not scaled.
        curCameraPos = Vector3.Lerp(selfTran.position, targetPos, (PlayerMoveData.Instance.speedLevelIndex + 1) * updateEnterChangeSpeed * Time.smoothDeltaTime);
        selfTran.position = curCameraPos;
        selfTran.localRotation = Quaternion.Lerp(selfTran.localRotation, Quaternion.Euler(angle), updateEnterChangeSpeed * Time.smoothDeltaTime);
        updateEnterChangeSpeed += 0.15f;
        if (Vector3.Distance(selfTran.position, targetPos) < 0.2f)
        {
            isUpdateEnterNormal = false;
            updateEnterChangeSpeed = updateEnterChangeSpeedOrig;
        }
    }

    private void Update()
    {
        // The shake runs from Unity's own Update, separately from the externally called
        // UpdateCamera.
        ShakeCameraUpdate();
    }

    private void ShakeCameraUpdate()
    {
        if (!isShakeCamera)
        {
            return;
        }
        // Jitter happens only on frames that are multiples of shakeInterval. The offsets run from
        // 0 to shakeScale on X and Y only, so they only push positive.
        shakeFrameCal++;
        if (shakeFrameCal % shakeInterval != 0)
        {
            return;
        }
        selfTran.position = this.curCameraPos + new Vector3(Random.value * shakeScale, Random.value * shakeScale, 0f);
        // Example with the defaults 8 and 3: jitter on frames 3, 6 and 9. On frame 9 the count
        // exceeds 8, so the shake ends and the position is restored.
        if (shakeFrameCal > this.shakeFrameCount)
        {
            this.isShakeCamera = false;
            selfTran.position = curCameraPos;
        }
    }

    //开启抖动摄像机
    public void ShakeCamera(int total = 8, int interval = 3, float shakeScale = 0.3f)
    {
        isShakeCamera = true;
        shakeFrameCal = 0;
        this.cameraOrigPos = selfTran.position;
        this.shakeFrameCount = total;
        this.shakeInterval = interval;
        this.shakeScale = shakeScale;
    }

    /// <summary>
    /// 显示过门特效
    /// </summary>
    public void ShowTurnDoorPS()
    {
        // Stopping it and cycling the object's active state before Play restarts the effect, even
        // while it is still playing.
        turnDoorPS.Stop();
        turnDoorPS.gameObject.SetActive(false);
        turnDoorPS.gameObject.SetActive(true);
        turnDoorPS.Play();
    }

    /// <summary>
    /// 开始播放PS消失特效
    /// </summary>
    public void ShowClearPS()
    {
        clearPS.gameObject.SetActive(true);
        clearPS.Play();
    }

    //获取正确位置
    public Vector3 GetOpsPlayerPos()
    {
        Vector3 pos = CameraPosData.Instance.gameCamConfig.showPos;
        // Difference between the current camera position and the Run preset's show position.
        return (this.transform.position - pos);
    }

    //设置镜头类型
    public void SetCameraType(CameraType type)
    {
        // The previous type is kept so SetCameraChangeType can pick a transition.
        CameraType preType = this.curCameraType;
        this.curCameraType = type;
        ShowCameraConfigure data = null;
        switch (type)
        {
            case CameraType.Run:
                data = CameraPosData.Instance.gameCamConfig;
                break;
            case CameraType.SingleRun:
                data = CameraPosData.Instance.singleCamConfig;
                break;
            case CameraType.Fly:
                data = CameraPosData.Instance.flyCamConfig;
                break;
            default:
                data = CameraPosData.Instance.gameCamConfig;
                break;
        }
        // The preset replaces the follow offset, angle and stored FOV; the transition decides what
        // reaches the transform now.
        this.pos = data.showPos;
        this.angle = data.showRotation;
        this.fieldOfView = data.showFieldOfView;
        SetCameraChangeType(preType, type);
    }

    private void SetCameraChangeType(CameraType preType, CameraType type)
    {
        // Only a switch into SingleRun from Fly or SingleRun snaps, writing pos as a world
        // position along with the angle and FOV. Run to SingleRun and SingleRun to Run start an
        // enter blend. Any other switch to Run or Fly leaves the transform to UpdateCamera or the
        // fly tweens.
        bool isSet = true;
        if(preType == PlayerCamera.CameraType.Run && type == PlayerCamera.CameraType.SingleRun)
        {
            isSet = false;
            isUpdateEnterSingle = true;
        }
        else if(preType == PlayerCamera.CameraType.SingleRun && type == PlayerCamera.CameraType.Run)
        {
            isSet = false;
            isUpdateEnterNormal = true;
        }
        else if (type == PlayerCamera.CameraType.Run)
        {
            isSet = false;
        }
        else if (type == PlayerCamera.CameraType.Fly)
        {
            isSet = false;
        }
        if (isSet)
        {
            selfTran.position = this.pos;
            selfTran.localRotation = Quaternion.Euler(this.angle);
            playerCamera.fieldOfView = this.fieldOfView;
        }
    }

    //开局的时候要拉正摄像机X位置
    public void SetCenterPos()
    {
        Vector3 pos = selfTran.position;
        // Only X is zeroed; Y and Z are kept.
        pos.x = 0;
        selfTran.position = pos;
    }

    //起飞时的镜头拉伸
    private float posZ;
    public void FlyForward()
    {
        // Seeds the tween sources from the current Z offset and the Camera's actual FOV.
        posZ = pos.z;
        fieldOfView = playerCamera.fieldOfView;
        ShowCameraConfigure data = CameraPosData.Instance.flyCamConfig;
        // Over one second, Z tweens to 2 units less than the Fly preset's Z. The FOV tween to 60
        // has no callback of its own and reaches the Camera through this tween's FlyPosUpdate.
        DOTween.To(() => { return posZ; }, x => { posZ = x; },
            data.showPos.z - 2, 1).OnUpdate(FlyPosUpdate);
        DOTween.To(() => { return fieldOfView; }, x => { fieldOfView = x; },
            60, 1);
    }

    //从起飞的镜头恢复
    public void FlyBack()
    {
        ShowCameraConfigure data = CameraPosData.Instance.flyCamConfig;
        // Tweens back to the Fly preset's Z and FOV over one second. It starts from whatever posZ
        // and fieldOfView hold, which may be mid-tween.
        DOTween.To(() => { return posZ; }, x => { posZ = x; },
            data.showPos.z, 1).OnUpdate(FlyPosUpdate);
        DOTween.To(() => { return fieldOfView; }, x => { fieldOfView = x; },
            data.showFieldOfView, 1);
    }

    private void FlyPosUpdate()
    {
        // Writes only Z of the follow offset, then pushes the stored FOV to the Camera.
        this.pos.z = posZ;
        playerCamera.fieldOfView = fieldOfView;
    }
}
