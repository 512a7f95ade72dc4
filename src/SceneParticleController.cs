/*
 * Plays pooled particle effects and recycles the timed ones. Spawn takes an instance from
 * ParticlePool and, for a positive duration, records its end time in recycleTimeDic. Update passes
 * every expired entry to Recycle, which callers also use to end an effect early.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 场景特效：从 ParticlePool 生成特效，放到指定位置，到时自动回收（时长小于 0 的由调用方 Recycle）。
/// </summary>
public class SceneParticleController : MonoSingletonBase<SceneParticleController>
{
    //正在播放、到时回收的特效及其回收时间
    private Dictionary<Transform, float> recycleTimeDic = new Dictionary<Transform, float>();
    /// <summary>
    /// Reused every frame to collect expired effects. Recycle removes entries from recycleTimeDic,
    /// and a Dictionary cannot change while it is being enumerated.
    /// </summary>
    private List<Transform> timeUpList = new List<Transform>();

    private SpawnPool ParticlePool
    {
        get { return PoolManager.Pools["ParticlePool"]; }
    }

    public Transform PlayParticle(string name, Vector3 pos, float duration)
    {
        return PlayParticle(name, pos, duration, null);
    }

    /// <summary>
    /// 在世界坐标 pos 播放特效；parent 不为空时跟随它。
    /// </summary>
    public Transform PlayParticle(string name, Vector3 pos, float duration, Transform parent)
    {
        Transform tran = Spawn(name, parent, duration);
        tran.position = pos;
        return tran;
    }

    /// <summary>
    /// 在 parent 下的局部坐标 localPos 播放特效。
    /// </summary>
    public Transform PlayParticleLocalPos(string name, Vector3 localPos, float duration, Transform parent)
    {
        Transform tran = Spawn(name, parent, duration);
        tran.localPosition = localPos;
        return tran;
    }

    private Transform Spawn(string name, Transform parent, float duration)
    {
        Transform tran = ParticlePool.Spawn(name, parent);
        tran.localRotation = Quaternion.identity;
        if (duration > 0)
        {
            // Example: at Time.time 10 with duration 1.5, the effect is recycled on the first
            // Update at or after 11.5. A duration of 0 or less records nothing, so only Recycle
            // ends it.
            recycleTimeDic[tran] = Time.time + duration;
        }
        return tran;
    }

    public void Recycle(Transform tran)
    {
        recycleTimeDic.Remove(tran);
        ParticlePool.Despawn(tran);
        // After Despawn the effect is moved back under the pool's transform, so it no longer
        // follows the parent it was spawned under.
        tran.parent = ParticlePool.transform;
    }

    private void Update()
    {
        timeUpList.Clear();
        foreach (KeyValuePair<Transform, float> pair in recycleTimeDic)
        {
            if (Time.time >= pair.Value)
            {
                timeUpList.Add(pair.Key);
            }
        }
        for (int i = 0; i < timeUpList.Count; i++)
        {
            Recycle(timeUpList[i]);
        }
    }
}
