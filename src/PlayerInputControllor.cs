/*
 * Turns player gestures into one PlayerInputType per call. CheckInput picks a single source in
 * priority order: a pending guide value first, then the lock (which yields Null), then a pending
 * simulated value, then a swipe read from the first touch and filtered by the lane model. A swipe
 * is measured in UI-camera world space from where the touch began. It resolves to the direction
 * whose axis dominates, at most once per touch. Guide and simulated values are cleared when read,
 * and LockInput blocks swipes for a timed span that ends through a delayed UnlockInput.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerInputControllor : MonoBehaviour
{
    /// <summary>
    /// Chosen through SetInputModel; under SingleLane, CullInputType turns Left and Right swipes
    /// into Null, while Up, Down and other values pass through unchanged.
    /// </summary>
    public enum InputLaneModel
    {
        MultiLane,
        SingleLane
    }

    public InputLaneModel inputLaneModel;
    public bool keyInput;
    public bool touchInput;
    /// <summary>
    /// When true, CheckInput returns the cleared-on-read SimulatePlayerInput value instead of
    /// reading touches, so a call with nothing queued yields Null even while the screen is touched.
    /// </summary>
    public bool simulateInput;

    /// <summary>
    /// When true, CheckInput returns only the cleared-on-read GuidePlayerInput value, ahead of the
    /// lock and every other source.
    /// </summary>
    public bool isGuidePlayerInput;
    /// <summary>
    /// Result slot shared by the readers; each reader resets it to Null on entry before setting a
    /// direction.
    /// </summary>
    private PlayerInputType inputType;
    /// <summary>
    /// World-space point, converted through uiCamera, where the current touch began; swipe deltas
    /// are measured from it.
    /// </summary>
    private Vector3 beginPos;
    /// <summary>
    /// True from a touch's Began phase until that touch resolves a direction; while false, further
    /// phases of the same touch are ignored, so one gesture yields at most one direction.
    /// </summary>
    private bool activeInput;
    /// <summary>
    /// Dead zone for a swipe: deltas whose squared length is below minTouch squared (4 here) return
    /// Null and keep waiting.
    /// </summary>
    private float minTouch = 2f;
    private Vector3 moveDeltaPos=Vector3.zero;

    PlayerInputType simulatePlayerInput;
    PlayerInputType _guidePlayerInput;

    private Vector3 currentPos;
    private Vector3 preTouchPos=Vector3.zero;
    private PlayerController playerControl;
    private PlayerMoveController playerMove;

    public Camera uiCamera = null;

    /// <summary>
    /// Lock flag read by CheckInput; cleared by LockInput and set back by UnlockInput.
    /// </summary>
    public bool isCanTouch=true;
    
    
   
    void Awake()
    {
        Init();
    }
    private void OnEnable()
    {
        // Looked up by name each time the component is enabled; if no object named UICamera
        // exists, Find returns null and this line throws a NullReferenceException.
        uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    public void ResetInput()
    {
        // Drops a touch in progress: it stays ignored until a new touch reaches its Began phase.
        activeInput = false;
    }

    void Init()
    {
        keyInput = true;
        touchInput = true;
        this.isCanTouch = true;
        playerControl = GetComponent<PlayerController>();
        playerMove = GetComponent<PlayerMoveController>();
    }

    public void SetInputModel(InputLaneModel inputModel)
    {
        inputLaneModel = inputModel;
    }

    PlayerInputType CullInputType(PlayerInputType inputType)
    {
        if (inputLaneModel == InputLaneModel.SingleLane)
        {
            if (inputType == PlayerInputType.Left || inputType == PlayerInputType.Right)
            {
                inputType = PlayerInputType.Null;
            }
        }

        return inputType;
    }

    /// <summary>
    /// 检测输入返回 输入的状态值 引导状态优先于锁定状态判断
    /// </summary>
    /// <returns></returns>
    public PlayerInputType CheckInput()
    {
        PlayerInputType type = PlayerInputType.Null;
        
        // Guide mode returns even while locked, and it returns Null on calls with no pending guide
        // value, since the getter clears the stored value.
        if (this.isGuidePlayerInput)
        {
            return this.GuidePlayerInput;
        }

        // While locked this returns Null, so a move read just before the lock is not repeated.
        if (!this.isCanTouch)
        {
            return type;
        }

        // Checked before touch input, so while simulateInput is set, real touches are not read at
        // all.
        if (simulateInput)
        {
            return SimulatePlayerInput;
        }

       
        if (touchInput)
        {
            return CullInputType(MobieTouchInput());
        }
        return type;
    }


    PlayerInputType KeyInput()
    {
        inputType = PlayerInputType.Null;
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            inputType = PlayerInputType.Left;
        }
        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            inputType = PlayerInputType.Right;
        }
        else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            inputType = PlayerInputType.Up;
        }
        else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            inputType = PlayerInputType.Down;
        }
        else if (Input.GetKeyDown(KeyCode.Q))
        {
            playerControl.PreDead();
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            if (!SingletonBase<GameData>.Instance.IsAircraft)
            {
                playerMove.StartFly(PlayerMoveController.FlyType.NormalFly);
            }
        }
        else if (Input.GetKeyDown(KeyCode.V))
        {
            if (SingletonBase<GameData>.Instance.IsAircraft)
            {
                playerMove.ContinueFly();
            }
        }
        else if (Input.GetKeyDown(KeyCode.M))
        {
            PlayerController.Instance.playerPropController.StartMagnet();
        }
        else if (Input.GetKeyDown(KeyCode.P))
        {
            PlayerController.Instance.playerPropController.StartProtectShield();
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
            PlayerController.Instance.playerPropController.StartDoubleCoin(false);
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            MonoSingletonBase<SpaceController>.Instance.Show(SceneType.SkyCity);
            MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.Run);
            CreateSectionManager.Instance.ClearAllWithoutCurRoad(transform.position.z, SceneType.SkyCity);
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            MonoSingletonBase<ScreenController>.Instance.Show();
        }
        else if (Input.GetKeyDown(KeyCode.N))
        {
            GameUIPanel.Instance.PlayTipsAnim(PopTipsType.HighScore);
        }
        else if (Input.GetKeyDown(KeyCode.Z))
        {
            SingletonBase<GameData>.Instance.ScoreCount += 10000;
        }
        return inputType;
    }

    bool CullInputPos(Vector3 pos)
    {
        if (pos.x > 500 && pos.y > 500)
        {
            return true;
        }

        return false;
    }


    PlayerInputType MobieTouchInput()
    {
        inputType = PlayerInputType.Null;
        // Only the first touch is read; extra fingers are ignored.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                preTouchPos = new Vector3(touch.position.x, touch.position.y, 0);
                // Converted with the UI camera so the start and later positions share one space,
                // with z fixed at 0 for both.
                this.beginPos = uiCamera.ScreenToWorldPoint(preTouchPos);
                activeInput = true;
            }

            if (activeInput)
            {
                // The Began frame itself is not measured, because Began is not among these phases;
                // the first direction check comes on a later frame, up to and including Ended.
                if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Ended ||
                    touch.phase == TouchPhase.Moved)
                {
                    var curPos = new Vector3(touch.position.x, touch.position.y, 0);
                    var curWorldPos = uiCamera.ScreenToWorldPoint(curPos);
                    moveDeltaPos = curWorldPos - this.beginPos;
                    // A short drag returns Null but leaves activeInput set, so the same touch can
                    // still resolve once it travels farther.
                    if (moveDeltaPos.sqrMagnitude < this.minTouch * this.minTouch)
                    {
                        this.inputType = PlayerInputType.Null;
                        return inputType;
                    }

                    // An axis test wins only if its dot product beats the best so far, so the
                    // dominant axis decides. For example, delta (3, -1) first gives Down at 1,
                    // then Right at 3 overrides it, so the result is Right. On an exact tie such
                    // as (3, 3), Up is kept because later tests need a strictly larger value.
                    float maxDot = 0;
                    var dot = Vector3.Dot(moveDeltaPos, Vector3.up);
                    if (dot > maxDot)
                    {
                        maxDot = dot;
                        this.inputType = PlayerInputType.Up;
                        // Clearing activeInput ends the gesture, so later frames of this touch
                        // return Null.
                        activeInput = false;
                    }

                    dot = Vector3.Dot(moveDeltaPos, Vector3.down);
                    if (dot > maxDot)
                    {
                        maxDot = dot;
                        this.inputType = PlayerInputType.Down;
                        activeInput = false;
                    }

                    dot = Vector3.Dot(moveDeltaPos, Vector3.left);
                    if (dot > maxDot)
                    {
                        maxDot = dot;
                        this.inputType = PlayerInputType.Left;
                        activeInput = false;
                    }

                    dot = Vector3.Dot(moveDeltaPos, Vector3.right);
                    if (dot > maxDot)
                    {
                        maxDot = dot;
                        this.inputType = PlayerInputType.Right;
                        activeInput = false;
                    }
                }
            }
        }

        return inputType;
    }


    PlayerInputType MouseInput()
    {
        inputType = PlayerInputType.Null;
        if (Input.GetMouseButtonDown(0))
        {
            currentPos = Input.mousePosition;
            activeInput = true;
        }

        if (Input.GetMouseButton(0) && activeInput)
        {
            moveDeltaPos = Input.mousePosition - currentPos;
            if (moveDeltaPos.sqrMagnitude < this.minTouch * this.minTouch)
            {
                this.inputType = PlayerInputType.Null;
                return inputType;
            }

            float maxDot = 0;
            var dot = Vector3.Dot(moveDeltaPos, Vector3.up);
            if (dot > maxDot)
            {
                maxDot = dot;
                this.inputType = PlayerInputType.Up;
                activeInput = false;
            }

            dot = Vector3.Dot(moveDeltaPos, Vector3.down);
            if (dot > maxDot)
            {
                maxDot = dot;
                this.inputType = PlayerInputType.Down;
                activeInput = false;
            }

            dot = Vector3.Dot(moveDeltaPos, Vector3.left);
            if (dot > maxDot)
            {
                maxDot = dot;
                this.inputType = PlayerInputType.Left;
                activeInput = false;
            }

            dot = Vector3.Dot(moveDeltaPos, Vector3.right);
            if (dot > maxDot)
            {
                maxDot = dot;
                this.inputType = PlayerInputType.Right;
                activeInput = false;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (activeInput)
            {
                inputType = PlayerInputType.Click;
            }

            activeInput = false;
        }

        return inputType;
    }

    /// <summary>
    /// The getter hands back the stored value and resets it to Null, so a value set once is
    /// returned by exactly one read.
    /// </summary>
    public PlayerInputType SimulatePlayerInput
    {
        get
        {
            var temp = this.simulatePlayerInput;
            this.simulatePlayerInput = PlayerInputType.Null;

            return temp;
        }
        set { this.simulatePlayerInput = value; }
    }

    /// <summary>
    /// Same read-and-clear rule as SimulatePlayerInput; each queued guide value reaches one
    /// CheckInput call.
    /// </summary>
    public PlayerInputType GuidePlayerInput
    {
        get
        {
            var temp = this._guidePlayerInput;
            this._guidePlayerInput = PlayerInputType.Null;

            return temp;
        }
        set { this._guidePlayerInput = value; }
    }

    public void LockInput(float sec = 1.0f)
    {
        // A call while already locked is ignored, so it neither shortens nor extends the lock:
        // LockInput(1) at time 0 followed by LockInput(3) at 0.5 still unlocks at 1.
        if (!this.isCanTouch)
        {
            return;
        }

        this.isCanTouch = false;
       

        // Keeps a single pending unlock; UnlockInput is called by name, so renaming that method
        // breaks the unlock.
        if (IsInvoking("UnlockInput"))
        {
            CancelInvoke("UnlockInput");
        }

        // Invoke counts the delay in scaled game time, so a time scale of 0 keeps the lock in
        // place.
        Invoke("UnlockInput", sec);
    }


    /// <summary>
    /// Reopens input for CheckInput without touching activeInput; a touch that began while locked
    /// never set activeInput, so it stays ignored after unlocking.
    /// </summary>
    void UnlockInput()
    {
        this.isCanTouch = true;
    }
}
