/*
 * Applies the equipped plane's and wing's bonuses to the game data and manages the single plane
 * model shown on menu pages and during a run. The plane and wing effects add a duration, base
 * value plus level times per-level increase, to each prop timer named in config; the link effect
 * raises the score multiple only when the equipped wing is the one the plane config pairs with it.
 * One model transform and its EquipPlaneModel script are held at a time, spawned from
 * "ParticlePool" and despawned back. Init subscribes to plane selection changes, which unload the
 * model, play an effect and reload it 0.3 seconds later through Invoke.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using Random = UnityEngine.Random;

public class EquipmentMgr : MonoSingletonBase<EquipmentMgr>
{
    #region boom

    private PathologicalGames.SpawnPool _particlePool;
    /// <summary>
    /// The pool is looked up on first use and cached.
    /// </summary>
    private PathologicalGames.SpawnPool particlePool
    {
        get
        {
            if (_particlePool == null)
            {
                _particlePool = PathologicalGames.PoolManager.Pools["ParticlePool"];
            }

            return _particlePool;
        }
    }

    #endregion

    public override void Init()
    {
        // Each call to Init adds another handler for selection changes.
        PlayerEquipData.Instance.SelectPlaneIdChange += SelectPlaneIdChangeEvent;
    }

    public void SetEquipPlaneEffect()
    {
        int planeId = PlayerEquipData.Instance.PlaneId;
        // An id of 0 or below means no plane is equipped, so no timers change.
        if (planeId <= 0)
            return;

        //获取属性类型
        string[] propTypeArr = EquipPlaneData.Instance.GetPropTypeArr(planeId);
        //属性基础值
        int propValue = EquipPlaneData.Instance.GetPropValue(planeId);
        //每升一级增加的数值
        int propUp = EquipPlaneData.Instance.GetPropUp(planeId);
        //当前飞机等级
        int curLevel = PlayerEquipData.Instance.GetPlaneLevel(planeId);
        //属性增加时间
        int propAddTimeValue = propValue + curLevel * propUp;
        for (int i = 0; i < propTypeArr.Length; i++)
        {
            // Config strings must exactly match a PropType name; Enum.Parse throws on any other
            // text.
            PropType propType = (PropType)System.Enum.Parse(typeof(PropType), propTypeArr[i]);

            AddPropTime(propType, propAddTimeValue);
        }
    }

    public void SetEquipWingEffect()
    {
        int wingId = PlayerEquipData.Instance.WingId;
        if (wingId <= 0)
            return;

        //获取属性类型
        string[] propTypeArr = EquipWingData.Instance.GetPropTypeArr(wingId);
        //属性基础值
        int propValue = EquipWingData.Instance.GetPropValue(wingId);
        //每升一级增加的数值
        int propUp = EquipWingData.Instance.GetPropUp(wingId);
        //当前机翼等级
        int curLevel = PlayerEquipData.Instance.GetWingLevel(wingId);
        //属性增加时间
        int propAddTimeValue = propValue + curLevel * propUp;
        // Same formula as the plane: base plus level times the per-level increase.
        for (int i = 0; i < propTypeArr.Length; i++)
        {
            PropType propType = (PropType)System.Enum.Parse(typeof(PropType), propTypeArr[i]);

            AddPropTime(propType, propAddTimeValue);
        }
    }

    public void SetEquipLinkEffect()
    {
        int planeId = PlayerEquipData.Instance.PlaneId;
        int wingId = PlayerEquipData.Instance.WingId;
        // The link bonus needs both a plane and a wing equipped.
        if (planeId <= 0 || wingId <= 0)
            return;

        //飞机配置的机翼配件ID
        int planeWingId = EquipPlaneData.Instance.GetWingId(planeId);

        if (wingId == planeWingId)
        {
            //获取飞机装备关联加成值
            GameData.Instance.ScoreMultiple += EquipPlaneData.Instance.GetLinkEffectValue(planeId);
        }
    }

    private void AddPropTime(PropType propType, int addTime)
    {
        switch (propType)
        {
            case PropType.Magnet:
                GameData.Instance.magnetTime += addTime;
                break;
            case PropType.Shield:
                GameData.Instance.protectShieldTime += addTime;
                break;
            case PropType.Aircraft:
                GameData.Instance.aircraftTime += addTime;
                break;
            case PropType.DoubleEnergy:
                GameData.Instance.doubleCoinTime += addTime;
                break;
            // Prop types without a timer here are ignored.
            default:
                break;
        }
    }

    #region 装备页面显示飞机

    /// <summary>
    /// 装备飞机切换时，加载飞机模型并显示动画
    /// </summary>
    /// <param name="planeId"></param>
    public void LoadEquipPagePlaneModel(int planeId, EquipPlaneModel.ShowType showType)
    {
        if (planeId <= 0)
        {
            return;
        }

        string planePrefabName = EquipPlaneData.Instance.GetPrefabName(planeId);
        // A model is spawned only when none is held; an existing model stays as it is, even if it
        // belongs to another plane id.
        if (planeModelTransform == null)
        {
            planeModelTransform = particlePool.Spawn(planePrefabName);
            // Detaching from the pool puts the model at the scene root; SetShowType then gives it
            // its real placement.
            planeModelTransform.parent = null;
            planeModelTransform.localPosition = Vector3.zero;
            planeModelTransform.localRotation = Quaternion.identity;
            planeModelTransform.localScale = Vector3.one;
            modelScript = planeModelTransform.GetComponent<EquipPlaneModel>();
            // SetShowType needs modelScript set, and the StartShow or StartFollow it triggers runs
            // the model's Init, which SetPlaneLockState depends on for its renderer and original
            // materials.
            SetShowType(showType);
            modelScript.SetPlaneLockState(planeId);
        }
    }

    public void UnLoadEquipPagePlaneModel()
    {
        if (planeModelTransform != null)
        {
            // Show mode stops the show coroutine and game mode removes the update subscription,
            // matching whichever one started.
            if (modelScript.showType != EquipPlaneModel.ShowType.Game)
            {
                modelScript.StopShow();
            }
            else
            {
                modelScript.StopFollow();
            }

            // The model goes back under the pool before despawning, undoing the earlier detach.
            planeModelTransform.parent = particlePool.transform;
            particlePool.Despawn(planeModelTransform);
            planeModelTransform = null;
            modelScript = null; 
        }
    }

    #region

    /// <summary>
    /// Shared by the equip-page and general load paths, so both always operate on the same single
    /// model.
    /// </summary>
    public Transform planeModelTransform;
    private EquipPlaneModel modelScript;

    /// <summary>
    /// The latest selected id, read by the delayed load.
    /// </summary>
    private int planeId = 0;

    /// <summary>
    /// 加载飞机模型
    /// </summary>
    /// <param name="planeId"></param>
    public void LoadPlaneModel(int planeId, EquipPlaneModel.ShowType showType)
    {
        // Unloading first means this path always replaces the current model, unlike
        // LoadEquipPagePlaneModel.
        UnLoadPlaneModel();

        if (planeId <= 0)
        {
            return;
        }

        string planePrefabName = EquipPlaneData.Instance.GetPrefabName(planeId);
        if (planeModelTransform == null)
        {
            planeModelTransform = particlePool.Spawn(planePrefabName);
            planeModelTransform.parent = null;
            planeModelTransform.localPosition = Vector3.zero;
            planeModelTransform.localRotation = Quaternion.identity;
            planeModelTransform.localScale = Vector3.one;
            modelScript = planeModelTransform.GetComponent<EquipPlaneModel>();
            SetShowType(showType);
            modelScript.SetPlaneLockState(planeId);
        }
    }

    public void UnLoadPlaneModel()
    {
        if (planeModelTransform != null)
        {
            if (modelScript.showType != EquipPlaneModel.ShowType.Game)
            {
                modelScript.StopShow();
            }
            else
            {
                modelScript.StopFollow();
            }

            planeModelTransform.parent = particlePool.transform;
            particlePool.Despawn(planeModelTransform);
            planeModelTransform = null;
            modelScript = null;
        }
    }

    public void RotatePlane(float angle)
    {
        if (planeModelTransform == null)
            return;

        planeModelTransform.Rotate(Vector3.up, angle);
    }

    public void StarRun()
    {
        if(planeModelTransform == null)
            return;
        // Rotation is reset before SetShowType switches the model to following the player.
        planeModelTransform.rotation = Quaternion.identity;
        SetShowType(EquipPlaneModel.ShowType.Game);
        ShowCurPlane();
    }

    public void StopRun()
    {
        if (planeModelTransform == null)
            return;
        // The model plays its dead animation and stays loaded; the explosion particle plays at its
        // position.
        modelScript.Dead();

        //播放临机爆炸粒子特效
        SceneParticleController.Instance.PlayParticle("liaoji_die", planeModelTransform.position, 2);
    }

    private void SelectPlaneIdChangeEvent(int planeId)
    {
        UnLoadEquipPagePlaneModel();
        this.planeId = planeId;
        if(this.planeId > 0)
        {
            // The effect plays only for a real plane, but the delayed load is scheduled either
            // way; with id 0 it returns early.
            SceneParticleController.Instance.PlayParticle("tx_show_liaoji_01", new Vector3(-2.5f, 0.7f, 28.7f), 2);
        }
        // Invoke calls by method name, so LoadEquipPagePlaneModelDelay must keep that name. With
        // rapid changes, a later pending call finds a model already loaded and does nothing.
        Invoke("LoadEquipPagePlaneModelDelay", 0.3f);
    }

    public void LoadEquipPagePlaneModelDelay()
    {
        LoadEquipPagePlaneModel(planeId, EquipPlaneModel.ShowType.EquipPage);
    }

    /// <summary>
    /// 设置模型显示类型
    /// </summary>
    /// <param name="showType"></param>
    public void SetShowType(EquipPlaneModel.ShowType showType)
    {
        if (modelScript == null)
            return;
        modelScript.showType = showType;
        // Every type other than Game goes to StartShow, which uses the home placement for any type
        // except EquipPage.
        if (showType != EquipPlaneModel.ShowType.Game)
        {
            modelScript.StartShow(showType);
        }
        else
        {
            modelScript.StartFollow();
        }
    }

    #endregion

    /// <summary>
    /// 当前飞机模型显示
    /// </summary>
    public void ShowCurPlane()
    {
        if (planeModelTransform == null)
            return;
        planeModelTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 当前隐藏飞机模型
    /// </summary>
    public void HideCurPlane()
    {
        if (planeModelTransform == null)
            return;
        planeModelTransform.gameObject.SetActive(false);
    }

    public void ChangeFollowPlayer(Transform playerTrans)
    {
        if (modelScript == null)
            return;
        // The model jumps to the new transform plus the current show offset.
        modelScript.ChangePlayerTransform(playerTrans);
    }

    public void SetParent(Transform parent)
    {
        if (planeModelTransform == null)
            return;
        // SetParent keeps the model's world position by default.
        planeModelTransform.SetParent(parent);
    }

    #endregion
}
