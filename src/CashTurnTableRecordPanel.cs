/*
 * Lists the player's turntable reward records. Show builds one row per record and pads with blank
 * rows up to six, and Hide destroys every row, so each opening starts from an empty container.
 */
using System.Collections.Generic;
using UnityEngine;

public class CashTurnTableRecordPanel : BasePanel
{
    public List<CashTurnTableRecordItem> cashTurns;
    public Transform itemContainer;
    public override void Init()
    {
        base.Init();
    }


    public override void Hide()
    {
        base.Hide();
        for (int i = 0; i < cashTurns.Count; i++)
        {
            // The rows are destroyed and the list cleared so the next Show does not add to old
            // rows.
            Destroy(cashTurns[i].gameObject);
        }
        cashTurns.Clear();
    }

    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_TurntableRecord);
        var list = SingletonBase<PlayerCashTurnTableData>.Instance.GetRewardRecords();
        for (int i = 0; i < list.Count; i++)
        {
            var go = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("CashTurnTableRecordItem");
            go.transform.SetParent(itemContainer);
            // Scale is reset after parenting because SetParent keeps world position by default,
            // which can leave the row at a changed local scale.
            go.transform.localScale = Vector2.one;
            CashTurnTableRecordItem item = go.GetComponent<CashTurnTableRecordItem>();
            item.InitData(list[i]);
            cashTurns.Add(item);
        }

        // Blank rows pad the list to six. Example: 2 records add 4 blank rows; six or more records
        // add none.
        if (list.Count < 6)
        {
            for (int i = 0; i < 6 - list.Count; i++)
            {
                var go = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("CashTurnTableRecordItem");
                go.transform.SetParent(itemContainer);
                go.transform.localScale = Vector2.one;
                CashTurnTableRecordItem item = go.GetComponent<CashTurnTableRecordItem>();
                item.SetEmpty();
                cashTurns.Add(item);
            }
        }
    }

    public override void OnCloseClick()
    {
        base.OnCloseClick();
    }
}
