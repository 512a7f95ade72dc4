/*
 * A checkpoint prop whose InitData places a reward drop 2 units before it along z. Pickup hides
 * the prop, raises the speed level in both the data and the move controller, counts and reports
 * the pass, and opens a reward panel. Recycle hands any drop back.
 */
using UnityEngine;
//**********************检查点道具**********************
public class CheckPointProp : PropBase {

    private ItemBase dropItem = null;
    private int dropIndex = 0;

    public override void InitData(int id)
    {
        base.InitData(id);

        dropItem = SingletonBase<DropItemManager>.Instance.DropReward(transform.position - new Vector3(0, 0, 2), ref dropIndex, false);
    }


    public override void GetItem()
    {
        base.GetItem();
        Hide();
        PlayerMoveData.Instance.AddSpeedLevel();
        PlayerController.Instance.playerMoveController.AddSpeedLevel();
        // Incremented before the events so the Count event includes this pass, e.g. the first pass
        // sends 1.
        SingletonBase<GameData>.Instance.GoThroughCheckPoint++;

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Check_Point, new string[]
        {
                "Level",""+(SingletonBase<PlayerData>.Instance.CurCityIndex+1)
        });

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Check_PointTime, new string[]
        {
                "Count",""+SingletonBase<GameData>.Instance.GoThroughCheckPoint
        });

        UIManager.Instance.ShowPanel(PanelType.ADReward3Panel);
    }

    public override void Recycle()
    {
        base.Recycle();

        if (dropItem != null)
        {
            SingletonBase<DropItemManager>.Instance.Recycle(dropItem.transform);
            dropItem = null;
        }
    }
}
