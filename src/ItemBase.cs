/*
 * Base for track items: it holds the id, handle code and length, and defines virtual lifecycle
 * hooks. While isOpenSetCollider is set, OnEnable switches off the child colliders and subscribes
 * to GameController's updateAction. SetColliderEnable then turns the colliders back on once the
 * player is within colliderCheckDis, and at that point CheckItemLane works out which lanes the
 * item covers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemBase : MonoBehaviour 
{
	public int id;
	public float itemLength;
	[HideInInspector]
	public bool isMoving;
	public string handleCode;

	/// <summary>
	/// Item start z plus its length, for example z 100 with length 12 gives 112.
	/// </summary>
	public virtual float DespawnZ
	{
		get { return transform.position.z + itemLength; }
	}

    public bool isMultiLane;
    public bool isOpenSetCollider = true;
    protected Collider[] selfColliders;
    private bool isCheckCollider;
    private int checkFrame = -1;
    private Transform selfTransform;
    protected float colliderCheckDis = 20f;

    public bool isCheckMultiLane; 
    public List<LaneType> laneList = new List<LaneType>();

    public virtual void InitData(int id)
	{
		this.id = id;
		handleCode = SingletonBase<ItemData>.Instance.GetHandleCode(this.id);
		isMoving = false;
	}

	public virtual void OnUpdate(float deltaTime)
	{

	}

	public virtual void Recycle()
	{

	}

	public virtual void GetItem()
	{

	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

    /// <summary>
    /// checkFrame starts at -1, so the first call runs the check and later calls only check every
    /// fifth frame. The comparison is squared, against 20 × 20 = 400 by default. A successful check
    /// enables the colliders once and stops any further checks.
    /// </summary>
    protected void SetColliderEnable(float delta) {
        if (!isCheckCollider) return;
        if (selfColliders == null || selfColliders.Length < 1) return;
        checkFrame++;
        if (checkFrame % 5 != 0) return;
        checkFrame = 0;
        if ((selfTransform.position - PlayerController.Instance.selfTran.position).sqrMagnitude < colliderCheckDis * colliderCheckDis) {
            for (int i = 0; i < selfColliders.Length; i++) {
                selfColliders[i].enabled = true;
            }
            isCheckCollider = false;
            CheckItemLane();
        }
    }

    /// <summary>
    /// Child colliders are disabled while the item is far away. The one exception is a
    /// "TriggerBoxClider" whose parent name contains "TurnDoorObs", which stays on.
    /// </summary>
    void OnEnable() {
        if (!isOpenSetCollider) return;
        selfColliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < selfColliders.Length; i++) {
            selfColliders[i].enabled = false;
            if (selfColliders[i].transform.name == "TriggerBoxClider" && selfColliders[i].transform.parent.name.Contains("TurnDoorObs")) {
                selfColliders[i].enabled = true;
            }
        }

        isCheckCollider = true;
        checkFrame = -1;
        selfTransform = transform;
        MonoSingletonBase<GameController>.Instance.updateAction += SetColliderEnable;
    }

    /// <summary>
    /// Both handlers check isOpenSetCollider, so changing that flag while the item is enabled would
    /// leave subscribe and unsubscribe unbalanced.
    /// </summary>
    void OnDisable() {
        if (!isOpenSetCollider) return;
        MonoSingletonBase<GameController>.Instance.updateAction -= SetColliderEnable;
    }

    /// <summary>
    /// Needs the selfTransform set in OnEnable. It looks up child colliders in this order:
    /// RoadAbove, then Above, then Front.
    /// </summary>
    public void CheckItemLane() {
        if (!isCheckMultiLane) return;
        laneList.Clear();
        Transform tran = null;
        tran = selfTransform.Find("RoadAboveBoxClider"); 
        if (tran == null) {
            tran = selfTransform.Find("AboveBoxClider");
        }
        if (tran == null) {
            tran = selfTransform.Find("FrontBoxClider");
        }
        if (tran == null) {
            isMultiLane = false;
            return;
        }
        BoxCollider middleClider = tran.GetComponent<BoxCollider>();
        float minX = middleClider.bounds.min.x;
        float maxX = middleClider.bounds.max.x;

        // The item counts as multi-lane only if it is wider than a lane plus 0.2. For example,
        // with a laneWidth of 2 it must be at least 2.2 wide.
        if (Mathf.Abs(maxX - minX) < PlayerController.Instance.playerLaneController.laneWidth + 0.2f) {
            isMultiLane = false;
            return;
        }

        isMultiLane = true;
        laneList.Add(LaneType.Center);

        float[] lanePosArray = PlayerController.Instance.playerLaneController.lanePosArray;
        // Center is always included; Left and Right are added if the bounds extend past lane
        // positions 0 and 2, so lanePosArray must hold at least three entries.
        if (minX < lanePosArray[0]) {
            laneList.Add(LaneType.Left);
        }
        if (maxX > lanePosArray[2]) {
            laneList.Add(LaneType.Right);
        }
    }



}
