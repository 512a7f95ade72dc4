/*
 * Forwards each frame's update to a list of child items, then slides the group backward at
 * moveSpeed, and hands out a rising sequence of coin angles.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupBase : ItemBase
{
    public int groupId;
    public List<ItemBase> itemList = new List<ItemBase>();
    public float moveSpeed;

    private int itemCount;
    private float coinEulerAngles;

    public override void InitData(int id)
    {
        base.InitData(id);
        // Clearing here means items from an earlier InitData call do not carry over.
        itemList.Clear();
    }

    public override void OnUpdate(float deltaTime)
    {
        itemCount = itemList.Count;
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].OnUpdate(deltaTime);
        }

        // Children are still updated when moveSpeed is zero; only the group's own movement is
        // skipped.
        if (moveSpeed == 0)
            return;

        transform.Translate(Vector3.back * moveSpeed * deltaTime);
    }


    public float GetCoinEulerAngles()
    {
        // The value is returned before it is advanced, so with a step of 30 the calls return 0,
        // 30, 60 and so on.
        float result = coinEulerAngles % 360;
        coinEulerAngles += SectionSettingData.Instance.coinDeltaAngle;
        return result;
    }
}
