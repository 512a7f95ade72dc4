/*
 * Shows the current role's pooled model on the result screen. Init takes the pool, spawns and sets
 * up the model, then hides this object; StartRun swaps the model when the role changed and applies
 * the equipped wing; Show reveals it with the hover animation. Init must run first, since the
 * other methods use the fields it sets.
 */
using PathologicalGames;
using UnityEngine;

//结算界面控制器
public class ScreenController : MonoSingletonBase<ScreenController>
{
    SpawnPool modelPool;
    //对象缓存池
    Transform playerTran;//获取自身的预制体
    AnimatorManager animManager;
    //动画控制器
    PlayerTransformControl tranControl;
    //翅膀控制器
    int modelId;
    //缓存模型的Id
    string prefabName;

    public override void Init()
    {
        modelPool = PoolManager.Pools["ModelPool"];//获取场景中的玩家模型对象池
        SpawnPlayer();//生产玩家角色

        gameObject.SetActive(false);
    }
    void SpawnPlayer()//生成玩家角色
    {
        modelId = SingletonBase<PlayerData>.Instance.CurRoleId;//获得当前使用角色Id
        prefabName = SingletonBase<ModelData>.Instance.GetPrefabName(modelId);//获得对应的模型文件

        playerTran = modelPool.Spawn(prefabName, transform);//得到所需模型，并设置玩家对象Transform内容
        animManager = playerTran.GetComponent<AnimatorManager>();//获取该模型的动画控制器
        animManager.Init(true);//初始化

        tranControl = playerTran.GetComponent<PlayerTransformControl>();//获得翅膀控制器
        tranControl.Init();//初始化

        //修改在结算界面下对应的层级
        Util.ChangeLayer(playerTran, LayerMask.NameToLayer("Water"), true);
    }

    public void StartRun()//开始奔跑
    {
        if (modelId != SingletonBase<PlayerData>.Instance.CurRoleId)//判断该角色模型是否发生变化
        {
            // SpawnPlayer put the model on the "Water" layer, so it is set back to "Player" before
            // returning to the pool.
            Util.ChangeLayer(playerTran, LayerMask.NameToLayer("Player"), true);//修改玩家角色层级
            modelPool.Despawn(playerTran);//回收上一个角色
            SpawnPlayer();//并生产当前角色
        }

        int wingId = SingletonBase<PlayerEquipData>.Instance.WingId;//获得玩家此时穿戴翅膀Id
        // Runs on every call, even when the model was kept.
        tranControl.ShowWing(wingId, true);//应用翅膀
    }

    public void Show()//显示场景
    {
        GameUIPanel.Instance.ShowFlyImg();//开启蒙版
        gameObject.SetActive(true);
        animManager.FlyShow();//播放悬停
    }

    public void Hide()//隐藏
    {
        gameObject.SetActive(false);
    }
}
