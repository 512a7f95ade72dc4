/*
 * Picks weighted random drops from two tables, regular items and props, and spawns their prefabs
 * from the "ItemPool" spawn pool. Init must run before any drop: it fills parallel id and rate
 * lists from the row data and sums each rate times 100 into an integer total per table.
 * GetDropIndex draws an integer from 1 to that total and walks the cumulative weights; the chosen
 * index maps to an id, whose prefab name comes from item data. Spawned objects go back to the pool
 * through Recycle.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class DropItemManager : SingletonBase<DropItemManager>
{
    private SpawnPool itemPool;
    private List<int> itemIdList = new List<int>();
    private List<float> itemRateList = new List<float>();
    private List<int> propIdList = new List<int>();
    private List<float> propRateList = new List<float>();
    /// <summary>
    /// Holds the last prop index chosen by DropProp; DropReward writes its ref parameter of the
    /// same name instead.
    /// </summary>
    private int dropIndex;

    private int itemSumValue;
    private int propSumValue;

    public void Init()
    {
        itemPool = PathologicalGames.PoolManager.Pools["ItemPool"];
        // Clearing the lists and resetting the sums lets Init run again without duplicating rows
        // or inflating totals.
        itemIdList.Clear();
        itemRateList.Clear();
        propIdList.Clear();
        propRateList.Clear();

        //初始化普通掉落物
        int rowCount = RewardData.Instance.GetDataRow();
        itemSumValue = 0;
        propSumValue = 0;
        // Data rows are numbered from 1 up to the row count.
        for (int row = 1; row <= rowCount; row++)
        {
            int itemID = RewardData.Instance.GetItemId(row);
            itemIdList.Add(itemID);
            float itemRate = RewardData.Instance.GetItemRate(row);
            itemRateList.Add(itemRate);
            // Rates are scaled to integer weights, e.g. 0.25 becomes 25; digits past the second
            // decimal are rounded away.
            itemSumValue += Mathf.RoundToInt(itemRate * 100);
        }

        //初始化道具掉落物
        {
            int propRowCount = RandomPropData.Instance.GetDataRow();
            for(int propRow = 1; propRow <= propRowCount; propRow++)
            {
                int propID = RandomPropData.Instance.GetItemId(propRow);
                propIdList.Add(propID);
                float propRate = RandomPropData.Instance.GetItemRate(propRow);
                propRateList.Add(propRate);
                propSumValue += Mathf.RoundToInt(propRate * 100);
            }
        }
    }

    /// <summary>
    /// 获取掉落物品下标
    /// </summary>
    /// <param name="idList">掉落物品ID列表</param>
    /// <param name="rateList">掉落物品概率列表</param>
    /// <param name="sumValue">掉落物品概率总和*100</param>
    /// <returns>返回itemIdList的下标</returns>
    private int GetDropIndex(List<int> idList, List<float> rateList, int sumValue)
    {
        if (idList == null || idList.Count == 0)
            return -1;
        if (rateList == null || rateList.Count == 0)
            return -1;

        float runningTotal = 0;
        // Integer Random.Range excludes its maximum, so rand lies in 1..sumValue. Example: rates
        // 0.2, 0.3, 0.5 give weights 20, 30, 50 and sum 100; rand 45 passes 20, stops at running
        // total 50 and returns index 1.
        int rand = Random.Range(1, sumValue + 1);
        for (int i = 0; i < idList.Count; i++)
        {
            // An id with no matching rate adds zero weight, so it can only be picked if an earlier
            // total already covers rand.
            if (i >= rateList.Count)
                runningTotal += 0;
            else
                runningTotal += Mathf.RoundToInt(rateList[i] * 100);
            if (rand <= runningTotal)
            {
                return i;
            }
        }
        // Reached when rand exceeds every cumulative total; callers treat -1 as no drop.
        return -1;
    }

    /// <summary>
    /// The ref parameter hands the chosen item-table index back to the caller.
    /// </summary>
    public ItemBase DropReward(Vector3 pos, ref int dropIndex, bool isMaxBox = false)
    {
        //下落物品ID 
        dropIndex = GetDropIndex(itemIdList, itemRateList, itemSumValue);
        if (dropIndex == -1)
            return null;
        //下落物品类型
        string prefabName = ItemData.Instance.GetPrefabName((itemIdList[dropIndex]));

        // Spawned under the pool's own transform, then placed at pos, activated, and initialised
        // with the chosen id.
        Transform itemTran = itemPool.Spawn(prefabName, itemPool.transform);
        itemTran.position = pos;
        itemTran.gameObject.SetActive(true);
        ItemBase itemBase = itemTran.GetComponent<ItemBase>();
        itemBase.InitData(itemIdList[dropIndex]);

        return itemBase;
    }

    public Transform DropProp(Vector3 pos)
    {
        dropIndex = GetDropIndex(propIdList, propRateList, propSumValue);
        if (dropIndex == -1)
            return null;
        //下落物品类型
        string prefabName = ItemData.Instance.GetPrefabName(propIdList[dropIndex]);

        Transform itemTran = itemPool.Spawn(prefabName, itemPool.transform);
        itemTran.position = pos;
        itemTran.gameObject.SetActive(true);
        ItemBase itemBase = itemTran.GetComponent<ItemBase>();
        itemBase.InitData(propIdList[dropIndex]);
        // Unlike DropReward, the prop path returns the Transform rather than the ItemBase.
        return itemTran;
    }

    public void Recycle(Transform itemTran)
    {
        ItemBase itemBase = itemTran.GetComponent<ItemBase>();
        // The item's own Recycle runs before the transform is handed back to the pool.
        itemBase.Recycle();
        itemPool.Despawn(itemTran);
    }


}
