/*
 * Roadside monster that idles when initialised and plays a scare animation once the player is
 * within a set distance. When hit, it plays a random hit animation, spawns an effect, counts the
 * hit and hides.
 */
using UnityEngine;

/// <summary>
/// 跑道上的小怪（道具 id 105）：角色接近时受惊，角色撞上时一拳把它打飞，击中数 +1。
/// </summary>
public class MonsterItem : ItemBase
{
    private MonsterAnimatorManager monsterAnimator;
    private bool isScare;

    public override void InitData(int id)
    {
        base.InitData(id);
        isScare = false;
        // The animator is looked up once and kept across pool reuse; only the idle pose and the
        // scare flag reset each time.
        if (monsterAnimator == null)
        {
            monsterAnimator = GetComponent<MonsterAnimatorManager>();
            monsterAnimator.Init();
        }
        monsterAnimator.Idle(0);
    }

    public override void OnUpdate(float deltaTime)
    {
        if (isScare)
        {
            return;
        }
        // Distance is measured along z only; once the monster falls behind the player the
        // difference is negative, which also triggers the scare.
        if (transform.position.z - PlayerController.Instance.selfTran.position.z < SectionSettingData.Instance.monsterScareTriggerDistance)
        {
            isScare = true;
            monsterAnimator.Scare();
        }
    }

    public override void GetItem()
    {
        monsterAnimator.Hit(Random.Range(0, 3));
        SceneParticleController.Instance.PlayParticle("FX_daji01", transform.position, 1f);
        SingletonBase<GameData>.Instance.HitMonster += 1;
        Hide();
    }

    /// <summary>
    /// 攻击动作砸地时（动画事件）的特效。
    /// </summary>
    public void ShowAttackPS()
    {
        SceneParticleController.Instance.PlayParticle("FX_zadi01", transform.position, 1f);
    }
}
