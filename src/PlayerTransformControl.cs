/*
 * Looks up a character's parts and bones by child name under its first child in Init, which must
 * run before the other methods. It then toggles their visibility, assigns shared materials and
 * spawns a rim effect from the ParticlePool. Wings are shown either at once (ShowWing) or hidden
 * and re-shown 0.2 s later with one-off particles (ShowEquipPageWing). Both paths first bind
 * effect prefabs to bones once, from the rows of WingEffectData, into three bone lists, then gate
 * those effects by wing level. Locking replaces each wing material slot whose level is missing
 * from PlayerEquipData's unlocked list with rimMaterial, using defaults cached at Init.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 角色显示控制
/// </summary>
public class PlayerTransformControl : MonoBehaviour
{
    public Transform piFeng;
    public Transform handHuJia;
    public Transform legHuJia;
    public Transform shoulderHuJia;
    public Transform bodyHuJia;

    public Transform xuanyun;

    public Transform shadow;//阴影

    public Transform meshTran;//角色mesh

    public Transform braceletTran;

    public Transform boxLeft;
    public Transform boxRight;

    public Transform handLeft;
    public Transform handRight;

    public Transform breast;

    public Transform wing1;
    public Transform wing2;
    public Transform wing3;
    /// <summary>
    /// Effect instances bound by BindEffect, grouped by wing id; ShowWing and ShowEquipPageWing
    /// switch them on or off.
    /// </summary>
    public List<Transform> wing1BoneList = new List<Transform>();
    public List<Transform> wing2BoneList = new List<Transform>();
    public List<Transform> wing3BoneList = new List<Transform>();

    /// <summary>
    /// Indexes 0 to 2 hold wings 1 to 3. Each inner list lines up slot by slot with that wing
    /// renderer's materials as found at Init, and the level list holds the digit parsed from each
    /// material's name.
    /// </summary>
    private List<List<Material>> wingDefaultMaterialList = new List<List<Material>>();
    private List<List<int>> wingDefaultLevelList = new List<List<int>>();

    private SkinnedMeshRenderer meshSkinMR;

    private SkinnedMeshRenderer braceletSkinMR;

    private SkinnedMeshRenderer hujiaSkinMR;
    private SkinnedMeshRenderer handSkinMR;
    private SkinnedMeshRenderer legSkinMR;
    private SkinnedMeshRenderer shoulderSkinMR;

    private SkinnedMeshRenderer pifengSkinMR;

    /// <summary>
    /// Set on the first BindEffect call so effects are bound only once per component.
    /// </summary>
    private bool isBindEffect;

    //特效池
    private SpawnPool particlePool;

    private Transform roleTran;

    /// <summary>
    /// Placed in every wing slot whose level is not unlocked.
    /// </summary>
    public Material rimMaterial;

    /// <summary>
    /// Current rim effect, or null when none is shown.
    /// </summary>
    private Transform rimParticleTran;

    /// <summary>
    /// Wing chosen by the latest ShowEquipPageWing, read later when ShowWingDelay runs.
    /// </summary>
    private int wingId;

    //角色初始化
    public void Init()
    {
        particlePool = PoolManager.Pools["ParticlePool"];

        //----非装备
        shadow = transform.Find("shadow");

        // Parts are searched among the direct children of the first child, since Transform.Find
        // with a plain name does not look deeper. The main mesh is the child named like that first
        // child itself.
        roleTran = transform.GetChild(0);
        meshTran = roleTran.Find(roleTran.name);
        braceletTran = roleTran.Find("bracelet");

        piFeng = roleTran.Find("pifeng");
        handHuJia = roleTran.Find("hand");
        legHuJia = roleTran.Find("leg");
        shoulderHuJia = roleTran.Find("shoulder");

        bodyHuJia = roleTran.Find("body");

        xuanyun = roleTran.Find("xuanyun");

        boxLeft = roleTran.Find("fangkuai1");
        boxRight = roleTran.Find("fangkuai2");

        handLeft = roleTran.Find("Bip001 L Hand");
        handRight = roleTran.Find("Bip001 R Hand");

        breast = roleTran.Find("Bip001 Spine1");

        wing1 = roleTran.Find("chibang1");
        wing2 = roleTran.Find("chibang2");
		wing3 = roleTran.Find("chibang3");

        // Caches the wing materials before any lock swaps them; this needs all three wings found
        // above.
        InitDefaultMaterial();

        piFeng.gameObject.SetActive(true);
        handHuJia.gameObject.SetActive(true);
        legHuJia.gameObject.SetActive(true);
        shoulderHuJia.gameObject.SetActive(true);

        shadow.gameObject.SetActive(false);

        pifengSkinMR = piFeng.GetComponent<SkinnedMeshRenderer>();

        meshSkinMR = meshTran.GetComponent<SkinnedMeshRenderer>();
        // The bracelet may be absent; the other parts must exist.
        if (braceletTran != null)
        {
            braceletSkinMR = braceletTran.GetComponent<SkinnedMeshRenderer>();
        }
        hujiaSkinMR = bodyHuJia.GetComponent<SkinnedMeshRenderer>();

        handSkinMR = handHuJia.GetComponent<SkinnedMeshRenderer>();

        legSkinMR = legHuJia.GetComponent<SkinnedMeshRenderer>();

        shoulderSkinMR = shoulderHuJia.GetComponent<SkinnedMeshRenderer>();
    }

    public void SetBodyState(bool state)
    {
        // The shadow, xuanyun and wings are not touched.
        meshTran.gameObject.SetActive(state);
        handHuJia.gameObject.SetActive(state);
        legHuJia.gameObject.SetActive(state);
        shoulderHuJia.gameObject.SetActive(state);
        bodyHuJia.gameObject.SetActive(state);

        if (braceletTran != null)
        {
            braceletTran.gameObject.SetActive(state);
        }

        piFeng.gameObject.SetActive(state);
    }

    //----网格切换, true 是 开   false 是 关
    public bool GetGridState()
    {
        // Reads the grid flag from the main mesh's shared material; any value above zero counts as
        // on.
        return meshSkinMR.sharedMaterial.GetFloat("_EnableGrid") > 0;
    }

    public void SetLockState(bool state)
    {
        // The argument is not read, so each call makes all body parts visible.
        SetBodyState(true); //防止没有初始化
    }

    public void SetMaterial(Material role, Material hujia, Material pifeng)
    {
        // The role material also goes on the bracelet, the hujia material on body, hand, leg and
        // shoulder, and the pifeng material on the cloak.
        meshSkinMR.sharedMaterial = role;
        if (braceletSkinMR != null)
        {
            braceletSkinMR.sharedMaterial = role;
        }
        hujiaSkinMR.sharedMaterial = hujia;
        handSkinMR.sharedMaterial = hujia;
        legSkinMR.sharedMaterial = hujia;
        shoulderSkinMR.sharedMaterial = hujia;
        pifengSkinMR.sharedMaterial = pifeng;
    }

    public void ShowShadow()
    {
        shadow.gameObject.SetActive(true);
    }

    public void HideShadow()
    {
        shadow.gameObject.SetActive(false);
    }

    public void ShowPiFeng()
    {
        piFeng.gameObject.SetActive(true);
    }

    public void HidePiFeng()
    {
        piFeng.gameObject.SetActive(false);
    }

    public void ShowHuJia()
    {
    }

    public void HideHujia()
    {
    }

    public void ShowRimParticle()
    {
        // Spawns only when none is held, so repeated calls keep a single instance under this
        // transform.
        if (rimParticleTran == null)
        {
            rimParticleTran = particlePool.Spawn("tx_super_characterShow_03", transform);
            rimParticleTran.localPosition = Vector3.zero;
            rimParticleTran.localEulerAngles = Vector3.zero;
            rimParticleTran.localScale = Vector3.one;
        }
    }

    public void HideRimParticle()
    {
        if (rimParticleTran != null)
        {
            particlePool.Despawn(rimParticleTran);
            // Reparented under the pool so it no longer follows the character.
            rimParticleTran.SetParent(particlePool.transform);
            rimParticleTran = null;
        }
    }

    public void ShowWingDelay()
    {
        // Runs 0.2 s after ShowEquipPageWing through Invoke and enables only the wing matching the
        // wingId field, so several quick calls all end up showing the last id.
        BindEffect();

        if (wing1 != null)
        {
            wing1.gameObject.SetActive(wingId == 1);
        }
        if (wing2 != null)
        {
            wing2.gameObject.SetActive(wingId == 2);
        }
        if (wing3 != null)
        {
            wing3.gameObject.SetActive(wingId == 3);
        }
    }

    public void ShowEquipPageWing(int id, bool showLight=true)
    {
        BindEffect();
		// Stored because ShowWingDelay reads it later instead of taking an argument.
		wingId = id;
        // All wings are hidden at once without null checks, so all three must exist; the chosen
        // one reappears after the delay.
        wing1.gameObject.SetActive(false);
        wing2.gameObject.SetActive(false);
        wing3.gameObject.SetActive(false);
        Invoke("ShowWingDelay",0.2f);

        for (int i = 0; i < wing1BoneList.Count; i++)
        {
            // A bone effect is on only for the chosen wing, and only when that wing's level is not
            // negative. Entries whose names hold the light marker also need showLight. For
            // example, id 2 with level 0 and showLight false turns wing2 entries on except those
            // containing effect_jack_huang, and turns wing1 and wing3 entries off.
            var active = id == 1 && !(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(id) < 0);
            wing1BoneList[i].gameObject.SetActive(active);
            if (wing1BoneList[i].name.Contains("effect_jack_hong"))
            {
                wing1BoneList[i].gameObject.SetActive(active && showLight);
            }
		}
		for (int i = 0; i < wing2BoneList.Count; i++)
		{
            var active = id == 2 && !(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(id) < 0);
            wing2BoneList[i].gameObject.SetActive(active);
			if (wing2BoneList[i].name.Contains("effect_jack_huang"))
			{
                wing2BoneList[i].gameObject.SetActive(active && showLight);
			}
		}
        for (int i = 0; i < wing3BoneList.Count; i++)
        {
            var active = id == 3 && !(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(id) < 0);
            wing3BoneList[i].gameObject.SetActive(active);
            if (wing3BoneList[i].name.Contains("effect_jack_zi"))
            {
                wing3BoneList[i].gameObject.SetActive(active && showLight);
            }
        }

        // Plays a 2 s effect at the wing's world position and a 1.2 s effect attached at the
        // wing's local origin; ids outside 1 to 3 play nothing.
        switch (id)
        {
            case 1:
                SceneParticleController.Instance.PlayParticle("tx_show_chibang_01", wing1.position, 2f, null);
                SceneParticleController.Instance.PlayParticleLocalPos("tx_show_chibang_shangdian_01", Vector3.zero, 1.2f, wing1).forward = -wing1.up;
                break;
            case 2:
                SceneParticleController.Instance.PlayParticle("tx_show_chibang_01", wing2.position, 2f, null);
                SceneParticleController.Instance.PlayParticleLocalPos("tx_show_chibang_shangdian_02", Vector3.zero, 1.2f, wing2).forward = -wing1.up;
                break;
            case 3:
                SceneParticleController.Instance.PlayParticle("tx_show_chibang_01", wing3.position, 2f, null);
                SceneParticleController.Instance.PlayParticleLocalPos("tx_show_chibang_shangdian_03", Vector3.zero, 1.2f,wing3).forward=-wing1.up;
                break;
        }

        // Applied to the renderer right away, even though the wing itself stays inactive until the
        // delay.
        SetWingLockState(id);
	}

    public void ShowWing(int id, bool showLight=true)
    {
        BindEffect();

        // Same bone-effect and lock logic as ShowEquipPageWing, but applied immediately, with null
        // checks on the wings and no particles.
        if (wing1 != null)
        {
            wing1.gameObject.SetActive(id == 1);
        }
        if (wing2 != null)
        {
            wing2.gameObject.SetActive(id == 2);
        }
        if (wing3 != null)
        {
            wing3.gameObject.SetActive(id == 3);
        }

        for (int i = 0; i < wing1BoneList.Count; i++)
        {
			var active = id == 1 && !(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(id) < 0);
            wing1BoneList[i].gameObject.SetActive(active);
			if (wing1BoneList[i].name.Contains("effect_jack_hong"))
			{
				wing1BoneList[i].gameObject.SetActive(active && showLight);
			}
		}
		for (int i = 0; i < wing2BoneList.Count; i++)
		{
            var active = id == 2 && !(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(id) < 0);
            wing2BoneList[i].gameObject.SetActive(active);
			if (wing2BoneList[i].name.Contains("effect_jack_huang"))
			{
				wing2BoneList[i].gameObject.SetActive(active && showLight);
			}
		}
        for (int i = 0; i < wing3BoneList.Count; i++)
        {
            var active = id == 3 && !(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(id) < 0);
            wing3BoneList[i].gameObject.SetActive(active);
            if (wing3BoneList[i].name.Contains("effect_jack_zi"))
            {
                wing3BoneList[i].gameObject.SetActive(active && showLight);
            }
        }
        SetWingLockState(id);
    }

    //-----------------------------角色翅膀材质锁控制

    //缓存默认材质
    private void InitDefaultMaterial()
    {
        //角色翅膀材质 
        for (int wingId = 1; wingId <= 3; wingId++)
        {
            // The loop variable shadows the wingId field, which stays unchanged. The materials are
            // copied into a new list so that later swaps on the renderer leave the cache intact.
            List<Material> materials = new List<Material>(GetSkinnedMeshRenderer(wingId).sharedMaterials);
            wingDefaultMaterialList.Add(materials);

            List<int> levels = new List<int>();
            for (int i = 0; i < materials.Count; i++)
            {
                // The level is the single character after the last underscore, so
                // "aote_chibang1_1" gives 1. A two-digit suffix reads only its first digit, a name
                // without an underscore reads its first character, and a non-digit makes int.Parse
                // throw.
                var index = materials[i].name.LastIndexOf('_')+1;
                levels.Add(int.Parse(materials[i].name.Substring(index, 1)));
            }
            wingDefaultLevelList.Add(levels);
        }
    }

    private SkinnedMeshRenderer GetSkinnedMeshRenderer(int id)
    {
        // Ids other than 2 and 3 fall back to wing1.
        Transform tran = wing1;
        switch (id)
        {
            case 1:
                tran = wing1;
                break;
            case 2:
                tran = wing2;
                break;
            case 3:
                tran = wing3;
                break;
        }
        return tran.GetComponent<SkinnedMeshRenderer>();
    }

    private void SetWingLockState(int wingId)
    {
        // Zero or negative ids leave the materials as they are. Ids above 3 throw when indexing
        // the three cached lists below.
        if (wingId <= 0)
        {
            return;
        }
        var clipList = SingletonBase<PlayerEquipData>.Instance.GetWingClipList(wingId);
        SkinnedMeshRenderer wingSkinMR = GetSkinnedMeshRenderer(wingId);
        List<Material> newMater=new List<Material>();

        var defaultLevelList = wingDefaultLevelList[wingId - 1];
        var defaultMatList = wingDefaultMaterialList[wingId - 1];
        // Example: cached levels [1, 2, 3] with an unlocked list of {1, 2} give [default 1,
        // default 2, rimMaterial].
        for (int i = 0; i < defaultLevelList.Count; i++)
        {
            //等级包含在解锁等级中
            bool contain = clipList.Contains(defaultLevelList[i]);
            // This one slot is never replaced. Its _EnableSky float is set to 0 when unlocked and
            // 1 when locked, on the shared material asset, so every renderer using that material
            // changes too.
            if (defaultMatList[i].name == "aote_chibang1_1")
            {
                defaultMatList[i].SetFloat("_EnableSky",contain?0:1);
                newMater.Add(defaultMatList[i]);
            }
            else if(contain)
            {
                newMater.Add(defaultMatList[i]);
            }
            else
            {
                newMater.Add(rimMaterial);
            }
        }
        // The whole array is assigned at once, because writing into the array returned by
        // sharedMaterials would not reach the renderer.
        wingSkinMR.sharedMaterials = newMater.ToArray();
    }

    //----绑定角色翅膀特效
    public void BindEffect()
    {
        // The flag is set before the loop, so later calls do not retry rows that failed.
        if (isBindEffect)
        {
            return;
        }
        isBindEffect = true;

        int row = SingletonBase<WingEffectData>.Instance.GetDataRow();
        // Rows are numbered from 1 up to the row count inclusive.
        for (int i = 1; i <= row; i++)
        {
            string boneName = SingletonBase<WingEffectData>.Instance.GetBoneName(i);
            string particleName = SingletonBase<WingEffectData>.Instance.GetEffectPrefabName(i);
            int wingid = SingletonBase<WingEffectData>.Instance.GetWingId(i);

            // Only direct children of the role transform are searched for the bone.
            Transform boneTran = roleTran.Find(boneName);
            if (boneTran == null)
            {
                Debug.Log("Bone is null " + boneName);
                continue;
            }
            Transform effectTran = particlePool.Spawn(particleName);
            effectTran.SetParent(boneTran);
            effectTran.localPosition = Vector3.zero;
            effectTran.localRotation = Quaternion.identity;
            effectTran.localScale = Vector3.one;

            // Ids other than 1 to 3 still get an effect spawned, but it joins no list, so the wing
            // methods never toggle it.
            if (wingid == 1)
            {
                wing1BoneList.Add(effectTran);
            }
            else if (wingid == 2)
            {
                wing2BoneList.Add(effectTran);
            }
            else if (wingid == 3)
            {
                wing3BoneList.Add(effectTran);
            }
        }
    }
}
