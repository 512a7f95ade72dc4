/*
 * Builds an endless track along the z axis from table-driven sections and pooled road pieces, and
 * recycles pieces the player has passed. InitSectionData sorts section rows into lists keyed by
 * start scene, speed level and check-point flag, and GetSectionByPriority draws the least-used row
 * for the current key. The next* fields and curSpeedSectionIndex form a cursor over the speed
 * sequence, which SetNextSectionData advances after each regular section; sectionTypeList queues
 * the types already made so ClearAllWithoutCurRoad can rewind the cursor. Init must run before
 * StartRun. OnUpdate is called from outside with a delta time; it updates sections and despawns
 * roads and items.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PathologicalGames;
using System.Text;
using System;

public class CreateSectionManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several instances exist, the one that woke last wins.
    /// </summary>
    public static CreateSectionManager Instance;

    /// <summary>
    /// Cursor for the next regular section: together with curSpeedSectionIndex these choose the
    /// dictionary key and the check-point flag.
    /// </summary>
    bool nextHasCheckPoint = true;

    SceneType nextSceneType;
    SpeedType nextSpeedType;

    /// <summary>
    /// Queue of the types of regular sections already created, oldest first; RemoveSectionType
    /// drops the front.
    /// </summary>
    List<SectionType> sectionTypeList = new List<SectionType>();
    int curSpeedSectionIndex;

    /// <summary>
    /// sectionId of the most recent section made by CreateSection.
    /// </summary>
    public int createSectionId;

    /// <summary>
    /// Regular rows grouped by keys such as "City_One_True" (start scene, speed level, check-point
    /// flag); fly rows and the guide row are kept out of it.
    /// </summary>
    Dictionary<string, List<SectionStruct>> sectionDict = new Dictionary<string, List<SectionStruct>>();
    List<ItemBase> itemList = new List<ItemBase>();
    List<RoadBase> roadList = new List<RoadBase>();
    List<Section> sectionList = new List<Section>();

    /// <summary>
    /// Rows whose start and end scenes are both Null; CreateFlySection picks among them uniformly
    /// and ignores priority.
    /// </summary>
    List<SectionStruct> flySectionStructList = new List<SectionStruct>();
    List<Section> flySectionList = new List<Section>();

    PathologicalGames.SpawnPool roadPool;
    PathologicalGames.SpawnPool itemPool;

    public Transform setionPrefab;
    SectionStruct guideSectionStruct;

    /// <summary>
    /// An item or road is recycled only once the player is more than this far past it in z.
    /// </summary>
    float despawnDis = 10.0f;

    public int roadIndex;
    public int curRoadIndex;//用于标记，当前的路面Id用于物体的回收依据

    [HideInInspector]
    public bool isEndFlyTime;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Fetches both pools by name and rebuilds the row tables; because the tables are cleared
    /// first, a repeated Init does not double the rows.
    /// </summary>
    public void Init()
    {
        roadPool = PathologicalGames.PoolManager.Pools["RoadPool"];
        itemPool = PathologicalGames.PoolManager.Pools["ItemPool"];

        sectionDict.Clear();
        flySectionStructList.Clear();
        InitSectionData();
    }

    public void StartRun(SceneType sType)
    {
        ResourcesManager.Instance.PreLoadResoureces(sType);//预加载
        ResourcesManager.Instance.UnLoadUnUsePoolItem();//卸载道路Prefab

        nextSpeedType = SpeedType.One;//从Speed1开始播放
        nextSceneType = sType;
        nextHasCheckPoint = true;
        curSpeedSectionIndex = 0;

        // These lines only empty the tracking lists; nothing is despawned here.
        sectionTypeList.Clear();
        flySectionList.Clear();
        sectionList.Clear();
        roadList.Clear();
        itemList.Clear();

        roadIndex = 0;
        curRoadIndex = 0;
        isEndFlyTime = false;
        coinEulerAngles = 0;

        // The empty road sits at z -20 and CreateEmptyRoad spaces roads 43.8 apart, so the first
        // section at 23.8 starts exactly at -20 + 43.8.
        StartCoroutine(CreateEmptyRoad(sType, new Vector3(0, 0, -20), 1));//创建第一块空路
        CreateFirstSection();
    }

    /// <summary>
    /// Stores the cursor as the type of the section just built, then advances it. The index runs up
    /// to the count configured for the speed level; on reaching it, the index resets to 0 and the
    /// level goes up one, stopping at Four, which then repeats. With counts 1,2,2,3 the sequence is
    /// One0, Two0, Two1, Three0, Three1, Four0, Four1, Four2, Four0. The flag for the new position
    /// is read last.
    /// </summary>
    private void SetNextSectionData()
    {
        SectionType newSectionType = new SectionType();
        newSectionType.speedType = nextSpeedType;
        newSectionType.hasCheckPoint = nextHasCheckPoint;
        newSectionType.sectionIndex = curSpeedSectionIndex;

        sectionTypeList.Add(newSectionType);

        curSpeedSectionIndex++;
        if (curSpeedSectionIndex >= SectionSettingData.Instance.GetSectionCountBySpeedType(nextSpeedType))
        {
            if (nextSpeedType != SpeedType.Four)
            {
                nextSpeedType = nextSpeedType + 1;
            }
            curSpeedSectionIndex = 0;
        }

        nextHasCheckPoint = SectionSettingData.Instance.GetHasCheckPointBySpeedTypeIndex(nextSpeedType, curSpeedSectionIndex);
    }

    private void InitSectionData()
    {
        int count = SectionData.Instance.GetDataRow();

        StringBuilder sectionStr = new StringBuilder();
        // Table rows are 1-based, from 1 to GetDataRow().
        for (int i = 1; i <= count; i++)
        {
            // Only rows with an empty type string are loaded; all others are skipped.
            if (string.IsNullOrEmpty(SectionData.Instance.GetTypeStr(i)))
            {
                string startSType = SectionData.Instance.GetStartSceneType(i);
                string endSType = SectionData.Instance.GetEndSceneType(i);
                string sType = SectionData.Instance.GetSpeedType(i);

                // Enum.Parse throws on a name the enum lacks, so every loaded row must name valid
                // scene and speed types.
                SceneType startST = (SceneType)Enum.Parse(typeof(SceneType), startSType);
                SceneType endST = (SceneType)Enum.Parse(typeof(SceneType), endSType);
                SpeedType st = (SpeedType)Enum.Parse(typeof(SpeedType), sType);

                bool hasTD = SectionData.Instance.GetHasTurnDoor(i);
                bool hasCP = SectionData.Instance.GetHasCheckPoint(i);

                SectionStruct ss = new SectionStruct();
                ss.id = i;
                ss.sectionId = SectionData.Instance.GetItemId(i);
                // Priority counts how often the row has been drawn; every row starts unused.
                ss.priority = 0;
                ss.startSceneType = startST;
                ss.endSceneType = endST;
                ss.speedType = st;
                ss.hasTurnDoor = hasTD;
                ss.hasCheckPoint = hasCP;

                if (startST == SceneType.Null && endST == SceneType.Null)
                {
                    flySectionStructList.Add(ss);
                    continue;
                }

                //id为11111的为新手引导部分单独记起来，方便选取
                if (ss.sectionId == SectionSettingData.Instance.guideSectionId)
                {
                    // If several rows carry the guide id, the last one read is kept.
                    guideSectionStruct = ss;
                    continue;
                }

                // The key uses the start scene but not the end scene, and it must match the format
                // GetSectionStructList builds; bool.ToString gives "True" or "False".
                sectionStr.Append(startSType);
                sectionStr.Append("_");
                sectionStr.Append(sType);
                sectionStr.Append("_");
                sectionStr.Append(hasCP.ToString());
                string key = sectionStr.ToString();

                List<SectionStruct> sList;
                if (sectionDict.ContainsKey(key))
                {
                    sList = sectionDict[key];
                }
                else
                {
                    sList = new List<SectionStruct>();
                }
                sList.Add(ss);
                sectionDict[key] = sList;

                // Resets the builder for the next row; rows that leave early by continue never
                // write to it.
                sectionStr.Length = 0;
            }
        }
    }

    /// <summary>
    /// Instantiates the section prefab (not pooled) under this manager at pos with zero rotation
    /// and lets it load its row through InitById. The new section goes into the fly list or the
    /// regular list by isFlySection, which each caller sets beforehand.
    /// </summary>
    private Section CreateSection(SectionStruct sectionStruct, Vector3 pos)
    {
        Transform newSection = Instantiate(setionPrefab);
        newSection.parent = this.transform;
        newSection.position = pos;
        newSection.eulerAngles = Vector3.zero;

        Section section = newSection.GetComponent<Section>();
        section.InitById(sectionStruct.id, sectionStruct.sectionId);

        if (sectionStruct.isFlySection)
        {
            flySectionList.Add(section);
        }
        else
        {
            sectionList.Add(section);
        }
        createSectionId = section.sectionId;

        return section;
    }

    public void CreateFirstSection()
    {
        SectionStruct ss = GetSectionByPriority();

        //判断是否为新手引导
        if (PlayerGuideData.Instance.IsFirstEnterGame)
        {
            ss = guideSectionStruct;
        }
        // Null when no group matches the cursor key, or on first entry when no guide row was
        // loaded.
        if (ss == null)
        {
            return;
        }

        ss.isFlySection = false;
        CreateSection(ss, new Vector3(0, 0, 23.8f));
        if (!PlayerGuideData.Instance.IsFirstEnterGame)
        {
            SetNextSectionData();
        }
    }

    public void CreateNextSection(Vector3 pos)
    {
        SectionStruct ss = GetSectionByPriority();
        if (ss == null)
        {
            return;
        }
        ss.isFlySection = false;

        CreateSection(ss, pos);

        // In SkyCity the cursor stays put, so every sky section uses the same speed level and the
        // False key.
        if (nextSceneType != SceneType.SkyCity)
        {
            SetNextSectionData();
        }
    }

    public void CreateFlySection(Vector3 pos)
    {
        if (flySectionStructList == null || flySectionStructList.Count < 1)
        {
            print("FlySectionStructList数据为空！");
            return;
        }

        int index = UnityEngine.Random.Range(0, flySectionStructList.Count);
        SectionStruct flySS = flySectionStructList[index];
        flySS.isFlySection = true;

        CreateSection(flySS, pos);
    }

    /// <summary>
    /// Rebuilds the InitSectionData key from the cursor; SkyCity always uses False, for example
    /// "SkyCity_Two_False". Returns the dictionary's own list, or null when no row has that key.
    /// </summary>
    private List<SectionStruct> GetSectionStructList()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(nextSceneType.ToString());
        sb.Append("_");
        sb.Append(nextSpeedType.ToString());
        sb.Append("_");
        if (nextSceneType == SceneType.SkyCity)
        {
            sb.Append(false.ToString());
        }
        else
        {
            sb.Append(nextHasCheckPoint.ToString());
        }
        string key = sb.ToString();
        if (sectionDict.ContainsKey(key))
        {
            return sectionDict[key];
        }
        return null;
    }

    /// <summary>
    /// Ascending priority, so the least-used rows come first.
    /// </summary>
    private int CompareSection(SectionStruct x, SectionStruct y)
    {
        return x.priority.CompareTo(y.priority);
    }

    /// <summary>
    /// Least-used choice: sort by priority, pick randomly among the lowest ties, then bump the
    /// pick. SectionStruct is a class, so the bump changes the pooled entry. With priorities
    /// {0,0,1} one zero is taken, and the next call must take the other. Null when no group
    /// matches; the callers then create no section.
    /// </summary>
    private SectionStruct GetSectionByPriority()
    {
        List<SectionStruct> list = GetSectionStructList();
        if (list == null || list.Count < 1)
        {
            print("SectionStructList数据为空！");
            return null;
        }

        // Sorts the dictionary's list in place.
        list.Sort(CompareSection);

        List<SectionStruct> ssList = new List<SectionStruct>();
        ssList.Add(list[0]);
        // After sorting, the rows sharing the lowest priority form a prefix of the list, so the
        // scan stops at the first different value.
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i].priority == list[0].priority)
            {
                ssList.Add(list[i]);
                continue;
            }

            break;
        }

        int index = UnityEngine.Random.Range(0, ssList.Count);
        SectionStruct ss = ssList[index];
        ss.priority = ss.priority + 1;
        return ss;
    }

    /// <summary>
    /// 全部删除
    /// </summary>
    public void ClearAll()
    {
        RemoveAllSection();
        RemoveAllItem();
        RemoveAllRoad();
    }

    /// <summary>
    /// 移除除当前道路以外的所有物体
    /// </summary>
    public void ClearAllWithoutCurRoad(float posZ, SceneType sType)
    {
        this.nextSceneType = sType;
        // Rewinds the cursor to the oldest queued type, so the section rebuilt below repeats that
        // speed level, index and check-point flag. The queue is emptied because those sections are
        // being removed.
        if (sectionTypeList.Count > 0)
        {
            nextSpeedType = sectionTypeList[0].speedType;
            nextHasCheckPoint = sectionTypeList[0].hasCheckPoint;
            curSpeedSectionIndex = sectionTypeList[0].sectionIndex;
            sectionTypeList.Clear();
        }

        RemoveAllSection();
        RemoveAllItem();

        // Needs a road whose roadId equals curRoadIndex; only its x and y are kept, and z becomes
        // posZ.
        Vector3 posOfEmptyRoad = GetCurRoad().endPointTran.position;
        posOfEmptyRoad.z = posZ;

        int count = 3;
        // Places three empty roads at posZ-3.8, +40 and +83.8. The section then goes at
        // posZ+127.6, which is -3.8 + 3 × 43.8, where the last road ends.
        StartCoroutine(CreateEmptyRoad(sType, posOfEmptyRoad - new Vector3(0, 0, 3.8f), count));
        // Keeps only roads with id -1, the id CreateEmptyRoad gives. The first new road is already
        // in roadList here, because a coroutine runs up to its first yield inside StartCoroutine.
        RemoveRoadWithoutById(-1);

        float posSection = 127.6f;
        CreateNextSection(posOfEmptyRoad + new Vector3(0, 0, posSection));
    }

    private IEnumerator CreateEmptyRoad(SceneType sType, Vector3 pos, int emptyCount)
    {
        string roadPrefabName;
        string environmentPrefabName;
        // SkyCity uses one fixed prefab name for both the road and its environment; other scenes
        // look both names up by scene index in the settings.
        if (sType == SceneType.SkyCity)
        {
            roadPrefabName = "S_Road1";
            environmentPrefabName = "S_Road1";
        }
        else
        {
            roadPrefabName = SectionSettingData.Instance.GetTurnRoadName(sType);
            environmentPrefabName = SectionSettingData.Instance.GetTurnEnvironmentName(sType);
        }

        for (int i = 0; i < emptyCount; i++)
        {
            Transform curRoad = roadPool.Spawn(roadPrefabName);
            RoadBase roadBase = curRoad.GetComponent<RoadBase>();
            curRoad.position = pos;
            curRoad.eulerAngles = Vector3.zero;
            curRoad.localScale = Vector3.one;
            curRoad.gameObject.SetActive(true);
            // Id -1 marks an empty road, which RemoveRoadWithoutById(-1) keeps.
            roadBase.Init(-1, -1);

            ItemOtherInfo.Instance.SetOtherInfoWithEnvironment(curRoad, environmentPrefabName);

            AddRoad(roadBase);

            pos += new Vector3(0, 0, 43.8f);

            // Waits for a frame whose count is a multiple of 10. Started on frame 23 with a count
            // of 3, the first road is placed at once and the other two both on frame 30, because
            // on that frame the test passes without yielding.
            while (Time.frameCount % 10 != 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    int sectionCount;

    public void OnUpdate(float deltaTime)
    {
        //处理路形
        sectionCount = sectionList.Count;
        // Walks backwards so RemoveAt skips nothing; the null test also catches destroyed Unity
        // objects.
        for (int i = sectionCount - 1; i >= 0; i--)
        {
            if (sectionList[i] == null)
            {
                sectionList.RemoveAt(i);
                continue;
            }

            sectionList[i].OnUpdate(deltaTime);
        }

        //处理飞天路形
        sectionCount = flySectionList.Count;
        for (int i = sectionCount - 1; i >= 0; i--)
        {
            if (flySectionList[i] == null)
            {
                flySectionList.RemoveAt(i);
                continue;
            }

            flySectionList[i].OnUpdate(deltaTime);
        }

        playerZ = PlayerController.Instance.transform.position.z;

        //道具回收
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            itemBase = itemList[i];
            itemBase.OnUpdate(deltaTime);

            // Despawn checks run every 10th frame only. For example, with the player at z 55 and
            // DespawnZ 44, the gap of 11 is over despawnDis, so the item is recycled.
            if (Time.frameCount % 10 == 0 && playerZ - itemBase.DespawnZ > despawnDis)
            {
                // Id 6 items are groups; their children are returned by RecycleGroup over later
                // frames.
                if (itemBase.id == 6)
                {
                    RecycleGroup(itemBase);
                }
                else
                {
                    itemPool.Despawn(itemBase.transform);
                }
                itemBase.Recycle();
                itemList.RemoveAt(i);
            }
        }

        //路形回收
        if (Time.frameCount % 10 == 0 && roadList.Count > 0)
        {
            roadBase = roadList[0];
            if (playerZ - roadBase.endPointTran.position.z > despawnDis)
            {
                RecycleRoad(roadBase.transform);
                roadList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Scratch fields overwritten by OnUpdate on each call.
    /// </summary>
    ItemBase itemBase;
    RoadBase roadBase;
    float playerZ;

    private void RecycleGroup(ItemBase itemBase, bool quickly = false, bool hitMonster = false)
    {
        StartCoroutine(IERecycleGroup(itemBase, quickly, hitMonster));
    }

    //回收组物及其子道具
    private IEnumerator IERecycleGroup(ItemBase itemBase, bool quickly, bool hitMonster)
    {
        GroupBase groupBase = (GroupBase)itemBase;
        int childCount = groupBase.itemList.Count;

        // Walks backwards so RemoveAt keeps indices valid. Without quickly it yields after each
        // child; with quickly nothing yields, so the whole group is returned inside
        // StartCoroutine.
        for (int i = childCount - 1; i >= 0; i--)
        {
            if (hitMonster && groupBase.itemList[i].id == 105)//存储被怪物吓到的次数
            {
                SingletonBase<GameData>.Instance.HitMonster += 1;
            }
            groupBase.itemList[i].Recycle();

            itemPool.Despawn(groupBase.itemList[i].transform);
            // Reparented under the pool after despawning, so the child no longer follows the
            // group's transform.
            groupBase.itemList[i].transform.parent = itemPool.transform;
            groupBase.itemList.RemoveAt(i);
            if (!quickly)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // The group object itself is despawned only after all of its children.
        itemPool.Despawn(itemBase.transform);//回收组物

        yield break;
    }

    private void SetGroupDoubleCoin(ItemBase itemBase)
    {
        GroupBase groupBase = (GroupBase)itemBase;
        StartCoroutine(IEGroupDoubleCoin(groupBase));
    }

    //将组中的金币设置为双倍
    private IEnumerator IEGroupDoubleCoin(GroupBase groupBase)
    {
        // Yields after each coin, so between frames the group or its list may change; each step
        // re-checks the group, the list and the index before reading.
        int childCount = groupBase.itemList.Count;

        for (int i = 0; i < childCount; i++)
        {
            if (groupBase == null || groupBase.itemList == null || i >= groupBase.itemList.Count)
            {
                break;
            }
            if (groupBase.itemList[i] == null)
            {
                continue;
            }
            if (groupBase.itemList[i].id == (int)PropType.Coin)
            {
                ((CoinProp)groupBase.itemList[i]).SetDoubleCoin(true);
                yield return new WaitForEndOfFrame();
            }
        }
        yield break;
    }

    public void AddItem(ItemBase item)
    {
        itemList.Add(item);
    }

    int itemCount;

    public void RemoveAllItem()
    {
        itemCount = itemList.Count;
        for (int i = itemCount - 1; i >= 0; i--)
        {
            if (itemList[i].id == 6)//回收组物
            {
                // With quickly set, each group's coroutine completes before the next item is
                // handled.
                RecycleGroup(itemList[i], true);
            }
            else
            {
                itemPool.Despawn(itemList[i].transform);
            }
            itemList[i].Recycle();
            itemList.RemoveAt(i);
        }
    }

    public void RemoveItemByDistance(float playerPosZ, float distance, bool isKeepTurnDoor = true)
    {
        itemCount = itemList.Count;

        //回收金币的逻辑中添加，检测编号为62的钢琴道具；若该道具的Z坐标在Player之后，则金币回收距离以该道具Z坐标为准
        float posZUntilCoin = int.MaxValue;
        // Uses the current road's start scene; with no current road, nothing is removed.
        RoadBase roadBase = GetCurRoad();
        if (roadBase == null)
        {
            Debug.Log("Road is Null");
            return;
        }
        SceneType startSceneType = roadBase.startSceneType;

        if (startSceneType == SceneType.City5)
        {
            // Uses the first id-62 item in list order that lies ahead of the player.
            for (int j = 0; j < itemCount; j++)
            {
                if (itemList[j].id == 62 && itemList[j].transform.position.z > playerPosZ)
                {
                    posZUntilCoin = itemList[j].transform.position.z;
                    break;
                }
            }
        }

        for (int i = itemCount - 1; i >= 0; i--)
        {
            // Everything less than distance ahead is in range, including every item behind the
            // player. With the player at 100 and distance 30, an item at 125 goes and one at 140
            // stays.
            if (itemList[i].transform.position.z - playerPosZ < distance)
            {
                // In City5, id 62 items and everything past posZUntilCoin stay.
                if (startSceneType == SceneType.City5 && (itemList[i].id == 62 || itemList[i].transform.position.z > posZUntilCoin))
                {
                    continue;
                }

                if (itemList[i].id == 105)//存储被怪物吓到的次数
                {
                    SingletonBase<GameData>.Instance.HitMonster += 1;
                }
                if (itemList[i].id == 6)//回收组物
                {
                    // Passes hitMonster, so the group's id-105 children are counted as well.
                    RecycleGroup(itemList[i], true, true);
                }
                else
                {
                    // Ignored ids, and id 22 while isKeepTurnDoor is set, are neither despawned
                    // nor dropped from itemList.
                    if (SectionSettingData.Instance.ignoreIdList.Contains(itemList[i].id) || (isKeepTurnDoor && itemList[i].id == 22))
                    {
                        continue;
                    }
                    itemPool.Despawn(itemList[i].transform);
                }
                itemList[i].Recycle();
                itemList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Loose coins switch at once; each group's coins switch one per frame through
    /// IEGroupDoubleCoin.
    /// </summary>
    public void SetDoubleCoin()
    {
        itemCount = itemList.Count;
        for (int i = 0; i < itemCount; i++)
        {
            if (itemList[i] == null)
            {
                continue;
            }
            if (itemList[i].id == 6)//组物
            {
                SetGroupDoubleCoin(itemList[i]);
            }
            else if (itemList[i].id == (int)PropType.Coin)
            {
                ((CoinProp)itemList[i]).SetDoubleCoin(true);
            }
        }
    }

    /// <summary>
    /// Only the first child of EnvironmentGroup is returned to the road pool and moved under it,
    /// before the road itself is despawned.
    /// </summary>
    private void RecycleRoad(Transform roadTran)
    {
        //环境回收
        Transform envGroup = roadTran.Find("EnvironmentGroup");
        if (envGroup.childCount > 0)
        {
            Transform env = envGroup.GetChild(0);
            roadPool.Despawn(env);
            env.parent = roadPool.transform;
        }
        roadPool.Despawn(roadTran);
    }

    public void AddRoad(RoadBase road)
    {
        roadList.Add(road);
    }

    int roadCount;

    /// <summary>
    /// 移除全部的路形
    /// </summary>
    public void RemoveAllRoad()
    {
        roadCount = roadList.Count;
        for (int i = roadCount - 1; i >= 0; i--)
        {
            RecycleRoad(roadList[i].transform);
            roadList.RemoveAt(i);
        }
    }

    /// <summary>
    /// 移除除了ID为当前ID的路形力所有的线路
    /// </summary>
    public void RemoveRoadWithoutById(int Id)
    {
        // Recycles every road whose roadId differs from Id; all roads sharing that id are kept.
        roadCount = roadList.Count;
        for (int i = roadCount - 1; i >= 0; i--)
        {
            if (roadList[i].roadId != Id)
            {
                RecycleRoad(roadList[i].transform);
                roadList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Linear search for the first road whose roadId equals curRoadIndex; returns null if there is
    /// none.
    /// </summary>
    public RoadBase GetCurRoad()
    {
        roadCount = roadList.Count;
        for (int i = 0; i < roadCount; i++)
        {
            if (roadList[i].roadId == curRoadIndex)
            {
                return roadList[i];
            }
        }
        return null;
    }

    public void RemoveSection(Section section)
    {
        sectionList.Remove(section);
    }

    public void RemoveAllSection()
    {
        // Calls Recycle on each section from the end; this method does not change sectionList
        // itself.
        sectionCount = sectionList.Count;
        for (int i = sectionCount - 1; i >= 0; i--)
        {
            sectionList[i].Recycle();
        }
    }

    /// <summary>
    /// Fly sections are destroyed rather than pooled, and each is removed from the list as it goes.
    /// </summary>
    public void RemoveAllFlySection()
    {
        sectionCount = flySectionList.Count;
        for (int i = sectionCount - 1; i >= 0; i--)
        {
            Destroy(flySectionList[i].gameObject);
            flySectionList.RemoveAt(i);
        }
    }

    float coinEulerAngles;
    /// <summary>
    /// Returns the stored angle wrapped by % 360, then advances it. With a delta of 15, successive
    /// coins get 0, 15, …, 345, then 0 again; StartRun resets the angle to 0.
    /// </summary>
    public float GetCoinEulerAngles()
    {
        float result = coinEulerAngles % 360;
        coinEulerAngles += SectionSettingData.Instance.coinDeltaAngle;
        return result;
    }

    /// <summary>
    /// Drops the oldest queued type and does nothing when the queue is empty.
    /// </summary>
    public void RemoveSectionType()
    {
        if (sectionTypeList.Count == 0)
        {
            return;
        }
        sectionTypeList.RemoveAt(0);
    }
}
