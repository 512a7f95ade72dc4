/*
 * Keeps at most one pooled effect instance alive per PlayerParticleType, taking instances from the
 * "ParticlePool" spawn pool and giving them back. Each kind has its own Transform field, which is
 * non-null exactly while ShowParticle has spawned it and HideParticle has not yet despawned it. So
 * a second ShowParticle for a live kind does nothing, and HideParticle on an absent kind does
 * nothing. Fly uses two fields: one effect on the camera and one on the given parent. StartRun
 * must run before showing Dizziness, which attaches to a transform of the current character.
 */
using UnityEngine;
using PathologicalGames;

public class PlayerParticleControl : MonoBehaviour {
    public enum PlayerParticleType {
        Shield, //护盾
        Dizziness, //晕眩
        Magnet, //磁铁
        Fly, //飞行
        AdFly,
        SpeedLine,
        SkyCity //进入天空城
    }

    /// <summary>
    /// Looked up lazily on the first ShowParticle. HideParticle only reaches it after some field
    /// was filled, which only ShowParticle does, so it is set by then.
    /// </summary>
    SpawnPool particlePool;

    Transform shieldTran;
    Transform dizziTran;
    Transform magnetTran;
    Transform speedLineTran;
    Transform skyTran;
    Transform flyCameraEffectTran;
    Transform flyTran;
    Transform adFlyTran;

    /// <summary>
    /// Set by StartRun from the character that CharacterShowManager returns; only the Dizziness
    /// case reads it.
    /// </summary>
    PlayerTransformControl transformCon;

    public void StartRun() {
        transformCon = MonoSingletonBase<CharacterShowManager>.Instance.GetCharacter().tranControl;
    }

    /// <summary>
    /// Each case spawns under transform.parent, reparents to the target, then zeroes local position
    /// and rotation so the effect sits on the target's origin. Most kinds use parent, and a null
    /// parent leaves the instance at the scene root.
    /// </summary>
    public void ShowParticle(PlayerParticleType pType, float waitTime = 0.0f, Transform parent = null) {
        if (particlePool == null) {
            particlePool = PoolManager.Pools["ParticlePool"];
        }
        switch (pType) {
            case PlayerParticleType.Dizziness:
                if (dizziTran != null) return;
                dizziTran = particlePool.Spawn("FX_xuanyun01", transform.parent);
                // Dizziness ignores parent and follows transformCon.xuanyun, so it throws a
                // NullReferenceException if StartRun has not been called.
                dizziTran.parent = transformCon.xuanyun;
                dizziTran.localPosition = Vector3.zero;
                dizziTran.localRotation = Quaternion.identity;
                dizziTran.gameObject.SetActive(true);
                dizziTran.GetComponent<ParticleSystem>().Play();
                break;
            case PlayerParticleType.Shield:
                if (shieldTran != null) return;
                shieldTran = particlePool.Spawn("tx_hudun_01", transform.parent);
                shieldTran.parent = parent;
                shieldTran.localPosition = Vector3.zero;
                shieldTran.localRotation = Quaternion.identity;
                shieldTran.gameObject.SetActive(true);
                break;
            case PlayerParticleType.Fly:
                if (flyCameraEffectTran != null) return;
                // The camera effect is chosen from isLastFly at the moment of showing; a later
                // change of that flag does not swap an effect already shown.
                if (PlayerController.Instance.playerMoveController.isLastFly) {
                    flyCameraEffectTran = particlePool.Spawn("FX_Light002");
                } else {
                    flyCameraEffectTran = particlePool.Spawn("FX_fengsuxian01");
                }
                // This effect follows the PlayerCamera rather than the parent argument.
                flyCameraEffectTran.parent = MonoSingletonBase<PlayerCamera>.Instance.transform;
                flyCameraEffectTran.localPosition = Vector3.zero;
                flyCameraEffectTran.localRotation = Quaternion.identity;
                flyCameraEffectTran.gameObject.SetActive(true);
                flyCameraEffectTran.GetComponent<ParticleSystem>().Play();

                // The early return above checks only the camera effect, so this second effect is
                // spawned only if absent, matching HideParticle releasing both together.
                if (flyTran == null) {
                    flyTran = particlePool.Spawn("pofeng", transform.parent);
                    flyTran.parent = parent;
                    flyTran.localPosition = Vector3.zero;
                    flyTran.localRotation = Quaternion.identity;
                    flyTran.gameObject.SetActive(true);
                }
                break;
            case PlayerParticleType.AdFly:
                if (adFlyTran != null) return;
                adFlyTran = particlePool.Spawn("tx_jiasu_pofeng_02", transform.parent);
                adFlyTran.parent = parent;
                adFlyTran.localPosition = Vector3.zero;
                adFlyTran.localRotation = Quaternion.identity;
                adFlyTran.gameObject.SetActive(true);
                break;
            case PlayerParticleType.Magnet:
                if (magnetTran != null) return;
                magnetTran = particlePool.Spawn("citietexiao", transform.parent);
                magnetTran.parent = parent;
                magnetTran.localPosition = Vector3.zero;
                magnetTran.localRotation = Quaternion.identity;
                magnetTran.gameObject.SetActive(true);
                break;
            case PlayerParticleType.SpeedLine:
                if (speedLineTran != null) return;
                speedLineTran = particlePool.Spawn("suduxian", transform.parent);
                speedLineTran.parent = parent;
                speedLineTran.localPosition = Vector3.zero;
                speedLineTran.localRotation = Quaternion.identity;
                speedLineTran.gameObject.SetActive(true);
                break;
            case PlayerParticleType.SkyCity:
                if (skyTran != null) return;
                // The speed tip plays only when the SkyCity effect is newly spawned, because
                // otherwise the guard above returns first.
                GameUIPanel.Instance.PlayTipsAnim(PopTipsType.Speed);
                skyTran = particlePool.Spawn("tx_jiasu_pofeng_01", transform.parent);
                skyTran.parent = parent;
                skyTran.localPosition = Vector3.zero;
                skyTran.localRotation = Quaternion.identity;
                skyTran.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Releases five kinds and leaves Shield and Magnet in place; those are hidden through
    /// HideParticle by their own end paths, such as EndMagnet and EndProtectShield in
    /// PlayerPropControl.
    /// </summary>
    public void ClearParticle() {
        HideParticle(PlayerParticleType.SpeedLine);
        HideParticle(PlayerParticleType.Dizziness);
        HideParticle(PlayerParticleType.SkyCity);
        HideParticle(PlayerParticleType.Fly);
        HideParticle(PlayerParticleType.AdFly);
    }

    public void HideParticle(PlayerParticleType pType) {
        switch (pType) {
            case PlayerParticleType.Dizziness:
                if (dizziTran == null) return;
                // After despawning, the instance is moved under the pool's transform so it no
                // longer follows the player or camera. The field is cleared so the next
                // ShowParticle spawns afresh.
                particlePool.Despawn(dizziTran);
                dizziTran.parent = particlePool.transform;
                dizziTran = null;
                break;
            case PlayerParticleType.Shield:
                if (shieldTran == null) return;
                particlePool.Despawn(shieldTran);
                shieldTran.parent = particlePool.transform;
                shieldTran = null;
                break;
            case PlayerParticleType.Fly:
                // Without a camera effect this case returns early, so flyTran is released only
                // together with it.
                if (flyCameraEffectTran == null) return;
                particlePool.Despawn(flyCameraEffectTran);
                flyCameraEffectTran.parent = particlePool.transform;
                flyCameraEffectTran = null;

                if (flyTran != null) {
                    particlePool.Despawn(flyTran);
                    flyTran.parent = particlePool.transform;
                    flyTran = null;
                }
                break;
            case PlayerParticleType.AdFly:
                if (adFlyTran == null) return;
                particlePool.Despawn(adFlyTran);
                adFlyTran.parent = particlePool.transform;
                adFlyTran = null;
                break;
            case PlayerParticleType.Magnet:
                if (magnetTran == null) return;
                particlePool.Despawn(magnetTran);
                magnetTran.parent = particlePool.transform;
                magnetTran = null;
                break;
            case PlayerParticleType.SpeedLine:
                if (speedLineTran == null) return;
                particlePool.Despawn(speedLineTran);
                speedLineTran.parent = particlePool.transform;
                speedLineTran = null;
                break;
            case PlayerParticleType.SkyCity:
                if (skyTran == null) return;
                particlePool.Despawn(skyTran);
                skyTran.parent = particlePool.transform;
                skyTran = null;
                break;
        }
    }
}
