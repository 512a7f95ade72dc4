/*
 * Runs a collectible coin that spins, can be pulled toward the player, and adds energy when picked
 * up. InitData resets the coin's state, then shows either the single or the double model with its
 * particles, depending on the double-coin flag in GameData. Each frame, OnUpdate spins the visible
 * model. Once Magnet has been called, it also moves the coin toward a point just ahead of the
 * player. The coin is collected when its z reaches that point, and GetItem then hides it, plays a
 * sound and effect, and adds 1 or 2 to EnergyCount.
 */
using UnityEngine;
using DG.Tweening;

public class CoinProp : PropBase 
{
	public Transform singleTran;
	public Transform double1Tran;
	public Transform double2Tran;
    public Transform singlePSTran;
    public Transform doublePSTran;

    /// <summary>
    /// Cached in InitData on first use, so OnUpdate needs InitData to have run first.
    /// </summary>
    private Transform mselfTran;
	/// <summary>
	/// Reused each frame so no new vector is allocated; only its y component is ever set.
	/// </summary>
	private Vector3 tranRotate = Vector3.zero;
    /// <summary>
    /// Set by Magnet and cleared by InitData and GetItem; while true, OnUpdate drives
    /// OnUpdateMagnet.
    /// </summary>
    private bool isMagnet;
    private PlayerPropControl propControl;
    private Vector3 targetPos;
    private Transform targetTran;
    private float maxMagnetDistance = 15;
    public override void InitData(int id)
    {
        base.InitData(id);
        targetTran = PlayerController.Instance.transform;
        propControl = PlayerController.Instance.playerPropController;
        isMagnet = false;
        if (mselfTran == null)
        {
            mselfTran = transform;
        }
        // Passing false picks the right models without playing the bounce tween when the coin is
        // first set up.
        SetDoubleCoin(false);
    }

	public void SetEulerAngles(float angle)
	{
		singleTran.localEulerAngles = new Vector3(0,angle,0);
		double1Tran.localEulerAngles = new Vector3(0,angle,0);
		double2Tran.localEulerAngles = new Vector3(0,angle,0);
	}

	/// <summary>
	/// Low quality runs last, so it switches off both particle objects even after the branch above
	/// has turned one of them on.
	/// </summary>
	public void SetDoubleCoin(bool isAnim = true)
	{
		if(SingletonBase<GameData>.Instance.IsDoubleCoin)
		{
			singleTran.gameObject.SetActive(false);
			double1Tran.gameObject.SetActive(true);
			double2Tran.gameObject.SetActive(true);
            singlePSTran.gameObject.SetActive(false);
            doublePSTran.gameObject.SetActive(true);
        }
        else
        {
			singleTran.gameObject.SetActive(true);
			double1Tran.gameObject.SetActive(false);
			double2Tran.gameObject.SetActive(false);
            singlePSTran.gameObject.SetActive(true);
            doublePSTran.gameObject.SetActive(false);
        }
        // The non-short-circuit & still evaluates both sides; the bounce plays only when quality
        // is high and isAnim is true.
        if(SingletonBase<QualitySetting>.Instance.IsHighQuality&isAnim)
        {
			// Both tweens start at once on the parent: the first lifts it to y 1 over 0.3 s, and
			// the second starts after a 0.3 s delay and settles it at y 0.5.
			singleTran.parent.DOLocalMoveY(1,0.3f).SetEase(Ease.OutBack);
			singleTran.parent.DOLocalMoveY(0.5f,0.3f).SetDelay(0.3f).SetEase(Ease.OutBack);
        }
        if(SingletonBase<QualitySetting>.Instance.IsLowQuality)
        {
            singlePSTran.gameObject.SetActive(false);
            doublePSTran.gameObject.SetActive(false);
        }
    }

	public override void GetItem()
	{
		base.GetItem();
		// The coin is hidden and the magnet flag cleared before the rewards are applied, so
		// OnUpdate stops moving it.
		Hide();
        isMagnet = false;
        AudioManager.Instance.PlaySound(SoundName.GetEnergy);

        Transform playerTran = PlayerController.Instance.transform;
        if (SingletonBase<QualitySetting>.Instance.IsHighQuality)
        {
            if (propControl.isMagnet)
            {
                SceneParticleController.Instance.PlayParticle("FX_nengliangshi01", playerTran.position + playerTran.up * .6f, 0.5f, playerTran);
            }
            else
            {
                SceneParticleController.Instance.PlayParticle("FX_nengliangshi01", playerTran.position + playerTran.up * .6f, 0.5f, playerTran);
            }
        }

        // With double coins on, one pickup adds 2 to EnergyCount instead of 1.
        if (SingletonBase<GameData>.Instance.IsDoubleCoin)
        {
            SingletonBase<GameData>.Instance.EnergyCount += 2;
        }
        else
        {
            SingletonBase<GameData>.Instance.EnergyCount += 1;
        }
	}

	public override void OnUpdate(float deltaTime)
	{
        // Coins more than 20 units ahead of the player on z are skipped entirely: no spin and no
        // magnet movement.
        if (mselfTran.position.z - PlayerController.Instance.selfTran.position.z > 20)
        {
            return;
        }

        if (!SingletonBase<QualitySetting>.Instance.IsLowQuality)
        {
            // The y angle per frame is the rotate speed times deltaTime, so the spin rate does not
            // depend on frame rate.
            tranRotate.y = SectionSettingData.Instance.coinRotateSpeed * deltaTime;
            if (singleTran.gameObject.activeInHierarchy)
            {
                singleTran.Rotate(tranRotate);
            }
            // The double pair rotates together, keyed off the first model's active state.
            if (double1Tran.gameObject.activeInHierarchy)
            {
                double1Tran.Rotate(tranRotate);
                double2Tran.Rotate(tranRotate);
            }
        }

        // The active check keeps a coin that is already hidden from being moved or collected a
        // second time.
        if (isMagnet)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            OnUpdateMagnet(deltaTime);
        }
    }

    public void Magnet()
    {
        isMagnet = true;
        targetTran = PlayerController.Instance.transform;
    }

    /// <summary>
    /// The target sits ahead of the player by the magnet forward distance, plus 0.2 while isMoving
    /// is set. It is also 0.3 higher unless the player's own magnet is active. The speed scales
    /// with 1 minus distance/10; for example, at 5 units away the rate is 0.5 and the step is 100 ×
    /// 0.5 × deltaTime, so 50 units per second. The coin slows as it closes in.
    /// </summary>
    private void OnUpdateMagnet(float deltaTime)
    {
        float forward = SectionSettingData.Instance.GetMagnetForward();
        if (isMoving)
        {
            forward += 0.2f;
        }
        if (propControl.isMagnet)
        {
            targetPos = targetTran.position + Vector3.forward * forward;
        }
        else
        {
            targetPos = targetTran.position + Vector3.up * 0.3f + Vector3.forward * forward;
        }
        var distance = Vector3.Distance(transform.position, targetPos);
        var rate = 1 - distance / 10f;
        transform.position = Vector3.MoveTowards(transform.position, targetPos, 100 * rate * deltaTime);
        // The pickup is triggered by z alone, once the coin reaches or passes the target's z, even
        // if x and y have not yet lined up.
        if(transform.position.z <= targetPos.z)
        {
            GetItem();
        }
    }
}
