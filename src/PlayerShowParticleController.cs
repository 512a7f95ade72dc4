/*
 * Shows a timed particle effect for a character. ShowParticle picks a branch from playerIndex and
 * the requested slot. A character-specific branch spawns effects from the ParticlePool and parents
 * them to bones taken from the PlayerTransformControl on the same object; the generic branch uses
 * the three inspector slot names and times instead. particleIndex is the shared state that lets
 * HideParticle, called by the scheduled timer or directly, run the despawn branch that matches the
 * one shown. Each special branch keeps its spawned transforms in fields and sets them back to null
 * on hide, and those fields are what guard repeated shows and hides.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;


public class PlayerShowParticleController : MonoBehaviour
{
    /// <summary>
    /// Slot of the effect currently shown. The initial 9999 matches no character branch, so a hide
    /// before any show goes to the generic path, which returns early because nothing was spawned.
    /// </summary>
    public int particleIndex = 9999;                //----粒子类型
    /// <summary>
    /// Prefab name chosen by the generic path from the slot fields.
    /// </summary>
    private string particleName = "";               //----特效名称
    /// <summary>
    /// Delay before the scheduled hide. The jack2 branch sets it to 6, either aotezhifu branch to
    /// 6.5 and the generic path to the slot time; any other branch leaves the previous value in
    /// place.
    /// </summary>
    private float particleTime = 5f;                //----特效播放时间

    /// <summary>
    /// Generic-path settings, one name and time for each slot from 0 to 2. An empty name means that
    /// slot shows nothing, though its time is still copied.
    /// </summary>
    public string particle0Name = "";
    public float particle0Time = 5f;

    public string particle1Name = "";
    public float particle1Time = 5f;

    public string particle2Name = "";
    public float particle2Time = 5f;

    /// <summary>
    /// Instance spawned by the generic path, or null when none is live.
    /// </summary>
    private Transform showPSTran;                   //----角色粒子特效 Transform
    private ParticleSystem showPS;                  //----角色粒子特效 ParticleSystem

    /// <summary>
    /// Fetched in Start, and every spawn and despawn goes through it, so a ShowParticle call before
    /// Start would find it null.
    /// </summary>
    private SpawnPool pool;

    /// <summary>
    /// Compared together with particleIndex to choose a character branch; for example, 4 with slot
    /// 2 picks the third aotezhifu effect.
    /// </summary>
    public int playerIndex;                         //----角色I D
    /// <summary>
    /// Supplies the bone transforms (breast, boxLeft, handRight and so on). Its Init fills them, so
    /// Init must have run before a character branch spawns anything.
    /// </summary>
    private PlayerTransformControl tranControl;     //----角色模型绑点控制

    /// <summary>
    /// Each character branch keeps its own spawned transforms. A non-null field means that effect
    /// is still live, and the matching hide method sets it back to null.
    /// </summary>
    private Transform tailuoParTran;                //----各个角色粒子特效处理

    private Transform jack2LeftBox;
    private Transform jack2RightBox;

    private Transform aisiLeft;
    private Transform aisiRight;
    private Transform aisiFoot;

    private Transform aotezhifuLeft;
    private Transform aotezhifuRight;
    private Transform aotezhifuFoot;

    private Transform aotezhifuZhanShi3Right;
    private Transform aotezhifuZhanShi3Normal;

    private void Start()
    {
        pool = PoolManager.Pools["ParticlePool"];

        // Read from this same GameObject; the character branches take their attach points from it.
        tranControl = GetComponent<PlayerTransformControl>();
    }

    public void ShowParticle(int index = 0)
    {
        // Slots above 2 are ignored entirely, so the current effect keeps running along with its
        // pending timer.
        if (index > 2)
        {
            return;
        }

        // An effect still waiting for its hide timer is cleared first, while particleIndex still
        // names it, so the timer below covers only the new effect.
        HideParticle();
        particleIndex = index;

        // These tests mirror the ones in HideParticle. A case added here without its twin there
        // would leave the effect spawned by that branch unreleased.
        if (playerIndex == 0 && particleIndex == 0) //----陶洛战术特效,绑在胸部绑点上面
        {
            TailuoShowParticle();
        }
        else if (playerIndex == 3 && particleIndex == 1) //----jack2战术特效,绑在左右两个箱子上
        {
            Jack2ShowParticle();
        }
        else if (playerIndex == 2 && particleIndex == 0) //----艾丝战术特效,绑在手上和脚底
        {
            AisiShowParticle();
        }
        else if (playerIndex == 4 && particleIndex == 0) //----奥特战术特效,绑在手上和脚底
        {
            AotezhifuShowParticle();
        }
        else if (playerIndex == 4 && particleIndex == 2) //----奥特战术3,右手和脚底
        {
            AotezhifuShow3Particle();
        }

        else
        {
            NormalShowParticle();
        }
        // Scheduled after the branch runs so that it reads the time the branch set. For example,
        // playerIndex 4 with index 2 sets 6.5; 6.5 s later HideParticle sees particleIndex 2 and
        // despawns both third aotezhifu effects.
        Invoke("HideParticle", particleTime);
    }

    public void HideParticle()
    {
        // Cancelling here means a direct call also removes the pending timer, so an old timer
        // cannot cut a later show short.
        if (IsInvoking("HideParticle"))
        {
            CancelInvoke("HideParticle");
        }
        // Relies on particleIndex still naming the shown effect, which ShowParticle only changes
        // after calling this method.
        if (playerIndex == 0 && particleIndex == 0)  //----陶洛战术特效
        {
            TailuoHideParticle();
        }
        else if (playerIndex == 3 && particleIndex == 1) //----jack2
        {
            Jack2HideParticle();
        }
        else if (playerIndex == 2 && particleIndex == 0) //----艾丝
        {
            AisiHideParticle();
        }
        else if (playerIndex == 4 && particleIndex == 0) //----奥特
        {
            AotezhifuHideParticle();
        }
        else if (playerIndex == 4 && particleIndex == 2) //----奥特战术3
        {
            AotezhifuHide3Particle();
        }
        else
        {
            // Also reached for unmatched slots and before any show; in those cases it does nothing
            // while showPSTran is null.
            NormalHideParticle();
        }
    }

    #region 角色
    private void TailuoShowParticle()
    {
        // Spawned fresh on each call, because the HideParticle call at the start of ShowParticle
        // has already released the previous instance.
        tailuoParTran = pool.Spawn("FX_tailuo_zhanshi01");
        // Attached to the breast bone with zeroed local position and rotation so it follows the
        // chest. Play is called on the first ParticleSystem found in its hierarchy.
        tailuoParTran.parent = tranControl.breast;
        tailuoParTran.localPosition = Vector3.zero;
        tailuoParTran.localRotation = Quaternion.identity;

        tailuoParTran.GetComponentInChildren<ParticleSystem>().Play();
    }

    private void TailuoHideParticle()
    {
        if (tailuoParTran == null)
        {
            return;
        }
        pool.Despawn(tailuoParTran);
        // Moved back under the pool so the pooled object no longer follows the character's bone.
        tailuoParTran.parent = pool.transform;
        tailuoParTran = null;
    }

    private void NormalShowParticle()
    {
        // Any slot other than 0 to 2 keeps the name and time left by the previous call.
        if (particleIndex == 0)
        {
            particleName = particle0Name;
            particleTime = particle0Time;
        }
        else if (particleIndex == 1)
        {
            particleName = particle1Name;
            particleTime = particle1Time;
        }
        else if (particleIndex == 2)
        {
            particleName = particle2Name;
            particleTime = particle2Time;
        }

        // With no name nothing is spawned, yet ShowParticle still schedules the hide; that hide
        // then finds showPSTran null and returns.
        if (string.IsNullOrEmpty(particleName))
        {
            return;
        }

        showPSTran = pool.Spawn(particleName);
        // Placed at the origin of this object's parent rather than on a bone.
        showPSTran.parent = transform.parent;
        showPSTran.localPosition = Vector3.zero;
        showPSTran.localRotation = Quaternion.identity;
        // Only the first ParticleSystem found in the hierarchy is played.
        showPS = showPSTran.GetComponentInChildren<ParticleSystem>();
        showPS.Play();
    }

    private void NormalHideParticle()
    {
        if (showPSTran == null)
        {
            return;
        }
        pool.Despawn(showPSTran);
        showPSTran = null;
        showPS = null;
    }

    private void Jack2ShowParticle()
    {
        jack2LeftBox = pool.Spawn("FX_jack_zhanshi02_1");
        jack2LeftBox.parent = tranControl.boxLeft;
        jack2LeftBox.localPosition = Vector3.zero;
        // GetComponent reads the ParticleSystem on the spawned root itself, so each box prefab
        // must carry one there.
        jack2LeftBox.GetComponent<ParticleSystem>().Play();

        jack2RightBox = pool.Spawn("FX_jack_zhanshi02_2");
        jack2RightBox.parent = tranControl.boxRight;
        jack2RightBox.localPosition = Vector3.zero;
        jack2RightBox.GetComponent<ParticleSystem>().Play();

        // Set after spawning; ShowParticle's Invoke reads it right after this method returns.
        particleTime = 6f;
    }

    private void Jack2HideParticle()
    {
        // Both boxes must be live; if either is null, nothing is released.
        if (jack2LeftBox == null || jack2RightBox == null)
        {
            return;
        }
        pool.Despawn(jack2LeftBox);
        jack2LeftBox.parent = pool.transform;
        jack2LeftBox = null;

        pool.Despawn(jack2RightBox);
        jack2RightBox.parent = pool.transform;
        jack2RightBox = null;
    }

    private void AisiShowParticle()
    {
        // All three must be free; if any is still active the new request is skipped.
        if (aisiLeft != null || aisiRight != null || aisiFoot != null)
        {
            return;
        }

        aisiLeft = pool.Spawn("FX_aisi_zhanshi01_Bip001 L Hand");
        aisiRight = pool.Spawn("FX_aisi_zhanshi01_Bip001 R Hand");
        aisiFoot = pool.Spawn("FX_aisi_zhanshi01");
        aisiLeft.parent = tranControl.handLeft;
        aisiRight.parent = tranControl.handRight;
        // The foot effect sits at the origin of the character's parent rather than on a bone.
        aisiFoot.parent = tranControl.transform.parent;

        aisiLeft.localPosition = Vector3.zero;
        aisiRight.localPosition = Vector3.zero;
        aisiFoot.localPosition = Vector3.zero;

        // Only the hand effects have their rotation reset; the foot effect keeps the rotation it
        // was spawned with.
        aisiLeft.localRotation = Quaternion.identity;
        aisiRight.localRotation = Quaternion.identity;
        aisiLeft.GetComponent<ParticleSystem>().Play();
        aisiRight.GetComponent<ParticleSystem>().Play();
        aisiFoot.GetComponent<ParticleSystem>().Play();
    }

    private void AisiHideParticle()
    {
        // All three must be live for any of them to be released.
        if (aisiLeft == null || aisiRight==null||aisiFoot==null)
        {
            return;
        }

        pool.Despawn(aisiLeft);
        pool.Despawn(aisiRight);
        pool.Despawn(aisiFoot);
        aisiLeft.parent = pool.transform;
        aisiRight.parent = pool.transform;
        aisiFoot.parent = pool.transform;

        aisiLeft = null;
        aisiRight = null;
        aisiFoot = null;
    }

    private void AotezhifuShowParticle()
    {
        // Same guard as the aisi branch: any live part blocks a new show.
        if (aotezhifuLeft != null || aotezhifuRight != null || aotezhifuFoot != null)
        {
            return;
        }

        aotezhifuLeft = pool.Spawn("antezhifu_zhanshi01_Bip001 L Hand");
        aotezhifuRight = pool.Spawn("antezhifu_zhanshi01_Bip001 R Hand");
        aotezhifuFoot = pool.Spawn("antezhifu_zhanshi01");
        aotezhifuLeft.parent = tranControl.handLeft;
        aotezhifuRight.parent = tranControl.handRight;
        aotezhifuFoot.parent = tranControl.transform.parent;

        aotezhifuLeft.localPosition = Vector3.zero;
        aotezhifuRight.localPosition = Vector3.zero;
        aotezhifuFoot.localPosition = Vector3.zero;
        // Scale is reset to one here as well, which the aisi branch does not do.
        aotezhifuLeft.localScale = Vector3.one;
        aotezhifuRight.localScale = Vector3.one;
        aotezhifuFoot.localScale = Vector3.one;

        aotezhifuLeft.localRotation = Quaternion.identity;
        aotezhifuRight.localRotation = Quaternion.identity;
        aotezhifuLeft.GetComponent<ParticleSystem>().Play();
        aotezhifuRight.GetComponent<ParticleSystem>().Play();
        aotezhifuFoot.GetComponent<ParticleSystem>().Play();
        // Longer than the default 5, so the hide timer waits 6.5 s.
        particleTime = 6.5f;
    }

    private void AotezhifuHideParticle()
    {
        if (aotezhifuLeft == null || aotezhifuRight == null || aotezhifuFoot == null)
        {
            return;
        }

        pool.Despawn(aotezhifuLeft);
        pool.Despawn(aotezhifuRight);
        pool.Despawn(aotezhifuFoot);
        aotezhifuLeft.parent = pool.transform;
        aotezhifuRight.parent = pool.transform;
        aotezhifuFoot.parent = pool.transform;

        aotezhifuLeft = null;
        aotezhifuRight = null;
        aotezhifuFoot = null;
    }

    private void AotezhifuShow3Particle()
    {
        // Either part still being live blocks this show.
        if (aotezhifuZhanShi3Right != null || aotezhifuZhanShi3Normal != null)
        {
            return;
        }

        aotezhifuZhanShi3Right = pool.Spawn("antezhifu_zhanshi03_Bip001 R Hand");
        aotezhifuZhanShi3Normal = pool.Spawn("aotezhifu_zhanshi03");
        aotezhifuZhanShi3Right.parent = tranControl.handRight;
        aotezhifuZhanShi3Normal.parent = tranControl.transform.parent;

        aotezhifuZhanShi3Right.localPosition = Vector3.zero;
        aotezhifuZhanShi3Normal.localPosition = Vector3.zero;
        aotezhifuZhanShi3Right.localScale = Vector3.one;
        aotezhifuZhanShi3Normal.localScale = Vector3.one;

        aotezhifuZhanShi3Right.localRotation = Quaternion.identity;
        aotezhifuZhanShi3Normal.localRotation = Quaternion.identity;
        aotezhifuZhanShi3Right.GetComponent<ParticleSystem>().Play();
        aotezhifuZhanShi3Normal.GetComponent<ParticleSystem>().Play();
        particleTime = 6.5f;
    }

    private void AotezhifuHide3Particle()
    {
        // Both parts must be live to be released.
        if (aotezhifuZhanShi3Right == null || aotezhifuZhanShi3Normal == null)
        {
            return;
        }

        pool.Despawn(aotezhifuZhanShi3Right);
        pool.Despawn(aotezhifuZhanShi3Normal);
        aotezhifuZhanShi3Right.parent = pool.transform;
        aotezhifuZhanShi3Normal.parent = pool.transform;

        aotezhifuZhanShi3Right = null;
        aotezhifuZhanShi3Normal = null;
    }
    #endregion
}
