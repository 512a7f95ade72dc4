/*
 * Turns a section id into spawned road and item objects as the player approaches. InitById parses
 * the section's text data into two pending record lists, one for roads and one for items, and
 * shifts every record by the section's world position. The parsing goes through static caches
 * shared by all instances. The owner calls OnUpdate each frame, and on every fifth frame the
 * records within range are spawned from pools and removed from the front of their lists. Spawning
 * the last road requests the next section. After a pass finds both lists empty, the section
 * unregisters and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;
using VacuumShaders.CurvedWorld;

[ExecuteInEditMode]
public class Section : MonoBehaviour
{
    #region 变量

    //物体池
    private SpawnPool itemPool;
    private SpawnPool roadPool;

    //道具信息
    private int id;
    public int sectionId;

    /// <summary>
    /// Pending road records in world space; a spawned road is removed from the front of this list.
    /// </summary>
    private List<ItemContentStru> roadInfoList = new List<ItemContentStru>();
    /// <summary>
    /// Pending item records in world space; CreatePrefabByDistance stops at the first record out of
    /// range, so it relies on these being in ascending z order.
    /// </summary>
    private List<ItemContentStru> itemInfoList = new List<ItemContentStru>();

    /// <summary>
    /// An item spawns once its z is less than this many units ahead of the player.
    /// </summary>
    private float spawnDis = 150;
    /// <summary>
    /// Default only; InitById replaces it with the farClipPlaneArr entry for the current quality
    /// level.
    /// </summary>
    private float roadSpawnDis = 80;

    //临时使用
    private ItemBase itemBase;
    private RoadBase roadBase;

    private Transform itemTran;
    private Transform roadTran;
    private float playerZ;

    /// <summary>
    /// Counts the items spawned in one pass so that the same number can be dropped from the front
    /// of itemInfoList; it is back to zero after every pass.
    /// </summary>
    private int itemCreateIndex;
    private int itemCount;
    private int roadCount;

    //物体 生成时，最大加载资源数量，加载过多可能会导致不连贯
    private int loadResCountLimit = 1;

    //缓存数据
    //Key-群组id Value-List<ItemContentStru>
    public static Hashtable groupCacheTable = new Hashtable();
    /// <summary>
    /// These static tables are shared by every Section: the parsed list for an id is stored on
    /// first use and reused afterwards. Group lists are cloned before use, because
    /// OffsetInfoBySectionPos changes record positions in place and would otherwise write into the
    /// cached records.
    /// </summary>
    public static Hashtable itemCacheTable = new Hashtable();
    public static Hashtable roadCacheTable = new Hashtable();
    public static Hashtable sectionCacheTable = new Hashtable();
    #endregion

    #region
    /// <summary>
    /// Must run before OnUpdate: it fetches both pools by name, rebuilds both pending lists from
    /// the data for id, and converts their positions to world space.
    /// </summary>
    public void InitById(int id,int sectionId)
    {
        roadSpawnDis = SectionSettingData.Instance.farClipPlaneArr[(int) SingletonBase<QualitySetting>.Instance.CurDeviceQualityLevel];
        itemPool = PoolManager.Pools["ItemPool"];
        roadPool = PoolManager.Pools["RoadPool"];
        this.id = id;
        this.sectionId = sectionId;
        itemInfoList.Clear();
        roadInfoList.Clear();
        GenerateSectionByID();
        // Has to follow GenerateSectionByID, because it offsets the records that call just filled;
        // a second call would add the section position again.
        OffsetInfoBySectionPos();
    }

    public void OnUpdate(float deltaTime)
    {
        // Spawning is only checked on frames whose count is a multiple of 5.
        if (Time.frameCount%5 == 0)
        {
            CreatePrefabByDistance();      
        }
    }

    /// <summary>
    /// 根据人物位置、相机裁剪距离动态加载物体
    /// </summary>
    private void CreatePrefabByDistance()
    {
        int loadResCount = 0;
        playerZ = PlayerController.Instance.transform.position.z;

        // Read before any removal, so the recycle test at the end sees the counts from the start
        // of this pass.
        itemCount = itemInfoList.Count;
        for (int l = 0; l < itemCount;l++)
        {
            ItemContentStru itemInfo = itemInfoList[l];
            // Example: player at z 100 and an item at z 240 gives 140, under 150, so it spawns; an
            // item at z 260 gives 160 and ends the loop, leaving it and everything after it for a
            // later pass.
            if (itemInfo.position.z - playerZ < spawnDis)
            {
                itemCreateIndex++;
                // A prefab the pool does not know yet has to be loaded; only these spawns count
                // toward loadResCountLimit, so any number of already loaded items can spawn in one
                // pass.
                if (!itemPool.prefabs.ContainsKey(itemInfo.prefabName))
                {
                    loadResCount++;
                }

                itemTran = itemPool.Spawn(itemInfo.prefabName);
                itemTran.parent = itemPool.transform;
                // Items are placed with local values under the pool's transform, whereas roads
                // below use world position and rotation.
                itemTran.localPosition = itemInfo.position;
                itemTran.localEulerAngles = itemInfo.eulerAngles;
                itemTran.localScale = itemInfo.scale;
                itemTran.gameObject.SetActive(true);
                ItemOtherInfo.Instance.SetOtherInfoOfTrans(itemTran, itemInfo.otherInfo);

                //初始化
                itemBase = itemTran.GetComponent<ItemBase>();
                // itemId must be an integer string, or int.Parse throws.
                itemBase.InitData(int.Parse(itemInfo.itemId));
                if (itemBase.id == (int) PropType.Coin)
                {
                    ((CoinProp)itemBase).SetEulerAngles(CreateSectionManager.Instance.GetCoinEulerAngles());
                }

                CreateSectionManager.Instance.AddItem(itemBase);

                //检查是否结束飞行
                if (CreateSectionManager.Instance.isEndFlyTime)
                {
                    //部分物体让其直接可见，这类物体有：护盾、陷阱等
                    if (!SectionSettingData.Instance.ignoreIdList.Contains(int.Parse(itemInfo.itemId)))
                    {
                        // Once the flight has ended, every spawned item whose id is not in
                        // ignoreIdList is deactivated right after it is set up and registered.
                        itemTran.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // The cast below requires the spawned component for this id to be a GroupBase;
                    // the group's children are spawned one per frame, outside this pass.
                    if (itemInfo.itemId == "6")
                    {
                        //协程挂在群组上：Section 建完最后的物体后即被回收销毁，群组仍要逐帧建完
                        itemBase.StartCoroutine(IECreateGroupPrefab((GroupBase) itemBase));
                    }
                }


                //是否加载次数到达上限
                if (loadResCount >= loadResCountLimit)
                {
                    // With the limit at 1, the pass ends right after the first spawn that needed a
                    // resource load.
                    break;
                }
            }
            else
            {
                break;
            }
        }

        // The spawned records are exactly the first itemCreateIndex entries, because the loop
        // starts at index 0 and stops at the first record out of range. Removing index 0 that many
        // times drops just those records.
        while (itemCreateIndex > 0)
        {
            itemCreateIndex--;
            itemInfoList.RemoveAt(0);
        }


        roadCount = roadInfoList.Count;
        // At most one road spawns per pass, because the loop breaks right after a spawn.
        for (int l = 0; l < roadCount; l++)
        {
            ItemContentStru roadInfo = roadInfoList[l];
            if (roadInfo.position.z - playerZ < roadSpawnDis)
            {
                roadTran = roadPool.Spawn(roadInfo.prefabName);
                roadBase = roadTran.GetComponent<RoadBase>();
                roadTran.parent = roadPool.transform;
                // World position here matches the world-space offsets applied by
                // OffsetInfoBySectionPos.
                roadTran.position = roadInfo.position;
                roadTran.eulerAngles = roadInfo.eulerAngles;
                roadTran.localScale = roadInfo.scale;
                roadTran.gameObject.SetActive(true);
                // roadIndex is a running counter on CreateSectionManager, so each spawned road
                // gets a distinct index across sections.
                roadBase.Init(CreateSectionManager.Instance.roadIndex, sectionId); //添加唯一id
                CreateSectionManager.Instance.roadIndex++;
                ItemOtherInfo.Instance.SetOtherInfoWithEnvironment(roadTran, roadInfo.otherInfo);

                CreateSectionManager.Instance.AddRoad(roadBase);

                // When this is the only pending road, the next section is requested at this road's
                // end point, so the following section starts where this section's final road ends.
                if (roadCount == 1)
                {
                    CreateSectionManager.Instance.CreateNextSection(roadBase.endPointTran.position);
                }
                roadInfoList.RemoveAt(0);

                break;
            }
        }

        //当最后一个物体创建完后，将Section进行回收
        if (itemCount == 0 && roadCount == 0)
        {
            // Because the counts were read at the start of the pass, recycling happens on the
            // first pass that finds both lists already empty, not on the pass that spawned the
            // last object.
            Recycle();
        }
    }

    /// <summary>
    /// 一帧创建一个组
    /// </summary>
    /// <returns></returns>
    private IEnumerator IECreateGroupPrefab(GroupBase groupBase)
    {
        // Parsed group contents are cached by groupId in the static groupCacheTable.
        int groupId = groupBase.groupId;
        if (!groupCacheTable.Contains(groupId))
        {
            string content = SingletonBase<GroupData>.Instance.GetContent(groupId);
            groupCacheTable.Add(groupId, ExplainContentStr(content));
        }

        List<ItemContentStru> groupList = (List<ItemContentStru>)groupCacheTable[groupId];
        //因为 群组可能移动，若直接复制，一样会改变群组中的缓存数据
        groupList = CloneItemList(groupList);
        // Each child is parented to the group and uses the group-local values from the data, so it
        // follows the group when the group moves.
        for (int l = 0; l < groupList.Count; l++)
        {
            ItemContentStru itemInfo = groupList[l];
            itemTran = itemPool.Spawn(itemInfo.prefabName);
            itemTran.parent = groupBase.transform;
            itemTran.localPosition = itemInfo.position;
            itemTran.localEulerAngles = itemInfo.eulerAngles;
            itemTran.localScale = itemInfo.scale;
            itemTran.gameObject.SetActive(true);
            ItemOtherInfo.Instance.SetOtherInfoOfTrans(itemTran, itemInfo.otherInfo);

            //初始化
            itemBase = itemTran.GetComponent<ItemBase>();
            itemBase.InitData(int.Parse(itemInfo.itemId));
            if (itemBase.id == (int)PropType.Coin)
            {
                ((CoinProp)itemBase).SetEulerAngles(groupBase.GetCoinEulerAngles());
            }

            // Children of a group with a positive moveSpeed are flagged as moving.
            itemBase.isMoving = groupBase.moveSpeed > 0f;

            groupBase.itemList.Add(itemBase);
            // Waits for the end of the frame after each child, so a group of N children takes N
            // frames. The coroutine runs on the group's component and stops if that object is
            // destroyed or deactivated.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 删除Section
    /// </summary>
    public void Recycle()
    {
        // Unregisters before destroying. Spawned items and roads are parented to the pools, so
        // destroying the section leaves them in place.
        CreateSectionManager.Instance.RemoveSection(this);
        Destroy(gameObject);
    }
    #endregion

    #region 生成Group

    /// <summary>
    /// 创建道具群组
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    private Transform GenerateItemGroupByID(string ID)
    {
        GameObject newGo = new GameObject();
        newGo.name = "ItemGruopGO:" + ID;

        int groupId = int.Parse(ID);
        if (!itemCacheTable.Contains(groupId))
        {
            string content = SingletonBase<ItemGroupData>.Instance.GetContent(groupId);
            itemCacheTable.Add(groupId, ExplainContentStr(content));
        }
        List<ItemContentStru> itemGroup = (List<ItemContentStru>)itemCacheTable[groupId];
        //因为 群组可能移动，若直接复制，一样会改变群组中的缓存数据
        itemGroup = CloneItemList(itemGroup);
        // Replaces itemInfoList instead of appending to it, so after GenerateSectionByID the list
        // holds the records of the last item group entry in the section data.
        itemInfoList = itemGroup;

        return newGo.transform;
    }

    /// <summary>
    /// 创建包含的Road的群组
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    private Transform GenerateRoadGroupObjectByID(string ID)
    {
        GameObject newGo = new GameObject();
        newGo.name = "RoadGroup:" + ID;

        // ID must be an integer string; like the item version, this replaces the pending road list
        // instead of appending to it.
        int roadGroupId = int.Parse(ID);
        if (!roadCacheTable.Contains(roadGroupId))
        {
            string content = SingletonBase<RoadGroupData>.Instance.GetContent(roadGroupId);
            roadCacheTable.Add(roadGroupId, ExplainContentStr(content));
        }
        List<ItemContentStru> roadGroup = (List<ItemContentStru>)roadCacheTable[roadGroupId];
        //因为 群组可能移动，若直接复制，一样会改变群组中的缓存数据
        roadGroup = CloneItemList(roadGroup);
        //添加Road所在的道具群组
        roadInfoList = roadGroup;
        return newGo.transform;
    }

    /// <summary>
    /// 自动生成Section,将ID转化为实际物体
    /// </summary>
    private void GenerateSectionByID()
    {
        //数据内容是在世界坐标上，先转为相对本Section的坐标
        List<ItemContentStru> itemsList;

        GameObject objParent = gameObject;
        // Each section data entry names its kind and group id in prefabName, and its position and
        // rotation place the created group object under this section.
        objParent.name = "Section:" + sectionId;

        //优先使用缓存数据
        if (sectionCacheTable.Contains(id))
        {
            // The cached list is copied, but the copy shares its record objects with the cache;
            // this method only reads them.
            itemsList = new List<ItemContentStru>((List<ItemContentStru>)sectionCacheTable[id]);
        }
        else
        { 
            itemsList = ExplainContentStr(SingletonBase<SectionData>.Instance.GetContent(id));
            sectionCacheTable.Add(id, itemsList);
        }

        for (int l = 0; l < itemsList.Count; ++l)
        {
            ItemContentStru itemInfo = itemsList[l];

            // Example: "RoadGroup:12" splits into "RoadGroup" and "12", which selects
            // GenerateRoadGroupObjectByID("12").
            string[] splitName = itemInfo.prefabName.Split(':');

            Transform tran=null;
            //是道具群组
            if (splitName[0] == "ItemGroupGO")
            {
                tran = GenerateItemGroupByID(splitName[1]);
            }
            //是包含Road的群组
            else if (splitName[0] == "RoadGroup")
            {
                tran = GenerateRoadGroupObjectByID(splitName[1]);
            }
            else
            {
                Debug.LogError("error Data");
                // An unrecognised entry stops processing, and later entries are not handled.
                return;
            }

            tran.parent = objParent.transform;            
            tran.localPosition = itemInfo.position;
            tran.localEulerAngles = itemInfo.eulerAngles;
        }
    }
    #endregion

    #region
    /// <summary>
    /// 克隆一个 itemContentStru 的 list
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static List<ItemContentStru> CloneItemList(List<ItemContentStru> list)
    {
        // Copies each record field by field; Vector3 is a struct, so position changes on the copy
        // do not reach the source, while the parent Transform reference is shared.
        List<ItemContentStru> newItemStruList = new List<ItemContentStru>();
        for (int l = 0; l < list.Count; l++)
        {
            ItemContentStru newItemInfo = new ItemContentStru();
            newItemInfo.itemId = list[l].itemId;
            newItemInfo.prefabName = list[l].prefabName;
            newItemInfo.position = list[l].position;
            newItemInfo.eulerAngles = list[l].eulerAngles;
            newItemInfo.scale = list[l].scale;
            newItemInfo.otherInfo = list[l].otherInfo;
            newItemInfo.parent = list[l].parent;
            newItemStruList.Add(newItemInfo);
        }

        return newItemStruList;
    }


    /// <summary>
    /// 解说存储在数据表中的资源内容信息
    /// </summary>
    /// <param name="strContent">被解说的键值</param>
    /// <returns></returns>
    public static List<ItemContentStru> ExplainContentStr(string strContent)
    {
        List<ItemContentStru> strItemList = new List<ItemContentStru>();

        // Records are separated by '|' and fields by '^'. An empty string still yields one record,
        // which throws at the prefab field.
        var strItemInfoStrArr = strContent.Split('|');   //每一个完整的道具字符串信息

        //一个完整物体  物体id^预制名字^位置信息^欧拉角信息^缩放信息
        for (int l = 0; l < strItemInfoStrArr.Length; l++)
        {
            // Example: "3^Box^1*0*2.5^^" gives id "3", prefab "Box", position (1, 0, 2.5), zero
            // rotation and unit scale; there is no sixth field, so otherInfo is empty. A record
            // with fewer than five fields throws IndexOutOfRangeException.
            string[] itemInfoStr = strItemInfoStrArr[l].Split('^');

            ItemContentStru itemInfo = new ItemContentStru();
            itemInfo.itemId = itemInfoStr[0];
            itemInfo.prefabName = itemInfoStr[1];

            if (string.IsNullOrEmpty(itemInfoStr[2]))
            {
                itemInfo.position = Vector3.zero;
            }
            else
            {
                // Each vector needs three '*'-separated numbers parsed in invariant culture, so
                // '.' is the decimal separator on every device locale; any extra parts are
                // ignored.
                string[] posStr = itemInfoStr[2].Split('*');   //各个坐标分量之间的分割
                                                                     //posStr是相对物体的坐标信息
                itemInfo.position = new Vector3(float.Parse(posStr[0], CultureInfo.InvariantCulture), float.Parse(posStr[1], CultureInfo.InvariantCulture), float.Parse(posStr[2], CultureInfo.InvariantCulture));
            }


            if (string.IsNullOrEmpty(itemInfoStr[3]))
            {
                itemInfo.eulerAngles = Vector3.zero;
            }
            else
            {
                string[] angleStr = itemInfoStr[3].Split('*');   //各个坐标分量之间的分割
                                                                      //欧拉角信息
                itemInfo.eulerAngles = new Vector3(float.Parse(angleStr[0], CultureInfo.InvariantCulture), float.Parse(angleStr[1], CultureInfo.InvariantCulture), float.Parse(angleStr[2], CultureInfo.InvariantCulture));
            }


            if (string.IsNullOrEmpty(itemInfoStr[4]))
            {
                // An empty scale field defaults to one, not zero, so the object keeps its natural
                // size.
                itemInfo.scale = Vector3.one;
            }
            else
            {
                string[] scaleStr = itemInfoStr[4].Split('*');   //各个坐标分量之间的分割
                                                                      //旋转缩放
                itemInfo.scale = new Vector3(float.Parse(scaleStr[0], CultureInfo.InvariantCulture), float.Parse(scaleStr[1], CultureInfo.InvariantCulture), float.Parse(scaleStr[2], CultureInfo.InvariantCulture));
            }

            if (itemInfoStr.Length >= 6)
                itemInfo.otherInfo = itemInfoStr[5];
            else
                itemInfo.otherInfo = "";

            itemInfo.parent = null;   //暂时没有

            strItemList.Add(itemInfo);
        }

        return strItemList;
    }


    public void OffsetInfoBySectionPos()
    {
        // Converts section-relative positions to world positions in place by adding this object's
        // position; for example, a section at z 500 and a record at z 12 give 512.
        int itemCount = itemInfoList.Count;
        for (int l = 0; l < itemCount; l++)
        {
            itemInfoList[l].position += transform.position;
        }

        itemCount = roadInfoList.Count;
        for (int l = 0; l < itemCount; l++)
        {
            roadInfoList[l].position += transform.position;
        }
    }

    /// <summary>
    /// 快排
    /// </summary>
    /// <param name="unsort"></param>
    /// <param name="left">数组的第一个元素的迭代起点</param>
    /// <param name="right">结束点，一般为数组长度-1，为了递归必须要设为 参数</param>
    /// <returns></returns>
    public static void QuickSort(List<ItemContentStru> unsort, int left, int right)
    {
        // Sorts the range left..right in place by ascending position.z; call it with 0 and Count -
        // 1 for a whole list. A range of zero or one element returns at once.
        if (left < right)
        {
            int index = GetSplitNum(unsort, left, right);
            //index是分界点，以index为分界点 在重复上述操作 
            QuickSort(unsort, left, index - 1);
            QuickSort(unsort, index + 1, right);
        }
    }

    /// <summary>
    /// 取 轴 值，轴值的左边的数据都小于等于 轴值， 右边的数据都大于等于 轴值
    /// </summary>
    /// <param name="unsort"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static int GetSplitNum(List<ItemContentStru> unsort, int left, int right)
    {
        // Uses the leftmost element as the pivot and saves it, leaving a hole that elements fill
        // from alternate ends. Example with z values 5, 8, 2: 2 moves into slot 0, 8 into slot 2,
        // the ends meet at 1, and the pivot goes there, giving 2, 5, 8 and returning 1.
        var temp = unsort[left];
        var pivot = unsort[left].position.z;

        while (left < right)
        {
            //找到不符合取轴条件的索引
            while (left < right && pivot <= unsort[right].position.z)
                right--;
            unsort[left] = unsort[right]; //交换当前颠倒的两个索引的元素

            while (left < right && pivot >= unsort[left].position.z)
                left++;
            unsort[right] = unsort[left]; //交换当前颠倒的两个索引的元素
        }
        unsort[left] = temp; // condition==true时 left = right
        return left;
    }
    #endregion
}
