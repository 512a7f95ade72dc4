/*
 * Runs the player's timed power-ups (magnet, double coins, double score and protective shield),
 * keeping each countdown in a local field and mirroring active flags and durations into GameData.
 * A Start method sets the flag, picks a duration and shows any effect. OnUpdate counts each active
 * timer down, feeds the remaining time to GameUIPanel and calls the matching End method at zero.
 * End methods clear the flag, stop the UI countdown, hide the effect and reset GameData's total to
 * the base duration.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class PlayerPropControl : MonoBehaviour {
    public MagnetCheck magnetCheck;

    float shieldBrightness = 1;

    SpawnPool particlePool;

    [HideInInspector]
    public bool isMagnet;
    float magnetTime;
    bool magnetEndTips;
    [HideInInspector]
    public Transform magnetModel;
    Vector3 magnetScale;

    float doubleCoinTime;
    float doubleScoreTime;
    float protectShieldTime;
    /// <summary>
    /// Duration the shield countdown started from; the UI fill is the remaining time divided by
    /// this.
    /// </summary>
    float allShieldTime;
    Material shieldMaterial;

    bool isShieldEndTips;

    PlayerMoveController playerMoveController;
    PlayerParticleControl particleCon;
    PlayerTransformControl transformCon;

    void Start() {
        playerMoveController = GetComponent<PlayerMoveController>();
        particleCon = GetComponent<PlayerParticleControl>();
    }

    public void StartRun() {
        particlePool = PoolManager.Pools["ParticlePool"];
        transformCon = MonoSingletonBase<CharacterShowManager>.Instance.GetCharacter().tranControl;
    }

    /// <summary>
    /// The timers advance only when this is called, by whatever delta the caller passes, not by
    /// Unity's own Update.
    /// </summary>
    public void OnUpdate(float deltaTime) {
        OnMagnetUpdate(deltaTime);
        OnDoubleCoinUpdate(deltaTime);
        OnDoubleScoreUpdate(deltaTime);
        OnProtectShieldUpdate(deltaTime);
    }

    /// <summary>
    /// Each End method runs whether or not its power-up is active; in that case the clamp in
    /// EndDoubleScore keeps the multiplier at least 1.
    /// </summary>
    public void EndRun() {
        playerMoveController.EndRun();
        EndMagnet();
        EndProtectShield();
        EndDoubleCoin();
        EndDoubleScore();
    }

    public void PropEffect() {
        if (SingletonBase<QualitySetting>.Instance.IsHighQuality) {
            SceneParticleController.Instance.PlayParticle("FX_chidauju01", transform.position, 1.2f, transform);
        }
    }

    /// <summary>
    /// The duration is the larger of base times timeScale and the stored total, which this class
    /// only sets to the last chosen duration or resets to the base in EndMagnet. Example: base 10
    /// with timeScale 2 gives 20; a later pickup with timeScale 1 while still active keeps 20 and
    /// restarts the countdown from it.
    /// </summary>
    public void StartMagnet(int timeScale = 1) {
        magnetCheck.SetType(MagnetCheck.MType.Big);
        SingletonBase<GameData>.Instance.IsMagnet = true;
        magnetTime = SingletonBase<GameData>.Instance.magnetTime * timeScale;
        isMagnet = true;
        magnetEndTips = false;
        particleCon.ShowParticle(PlayerParticleControl.PlayerParticleType.Magnet, 0, transform);

        if (SingletonBase<GameData>.Instance.totalMagnetTime > magnetTime) {
            magnetTime = SingletonBase<GameData>.Instance.totalMagnetTime;
        }

        SingletonBase<GameData>.Instance.totalMagnetTime = magnetTime;
    }

    public void EndMagnet() {
        isMagnet = false;
        magnetCheck.SetType(MagnetCheck.MType.Normal);
        SingletonBase<GameData>.Instance.IsMagnet = false;
        GameUIPanel.Instance.StopMagnetCountDown();
        magnetEndTips = false;
        particleCon.HideParticle(PlayerParticleControl.PlayerParticleType.Magnet);

        SingletonBase<GameData>.Instance.totalMagnetTime = SingletonBase<GameData>.Instance.magnetTime;
    }

    void OnMagnetUpdate(float deltaTime) {
        // Gated on GameData's IsMagnet rather than the local isMagnet field.
        if (!SingletonBase<GameData>.Instance.IsMagnet) return;

        magnetTime -= deltaTime;
        GameUIPanel.Instance.MagnetCountDown(magnetTime);

        if (magnetTime <= 0) EndMagnet();
    }

    //双倍金币通过看广告获取 双倍时间变为20秒
    public void StartDoubleCoin(bool isAdSkill, int timeScale = 1) {
        // The flag and CreateSectionManager are touched only on the off-to-on change, so a
        // repeated pickup only resets the timer.
        if (!SingletonBase<GameData>.Instance.IsDoubleCoin) {
            SingletonBase<GameData>.Instance.IsDoubleCoin = true;
            CreateSectionManager.Instance.SetDoubleCoin();
        }
        if (isAdSkill) {
            doubleCoinTime = 20f;
        } else {
            doubleCoinTime = SingletonBase<GameData>.Instance.doubleCoinTime * timeScale;
        }

        if (SingletonBase<GameData>.Instance.totalDoubleCoinTime > doubleCoinTime) {
            doubleCoinTime = SingletonBase<GameData>.Instance.totalDoubleCoinTime;
        }

        SingletonBase<GameData>.Instance.totalDoubleCoinTime = doubleCoinTime;
    }

    void EndDoubleCoin() {
        SingletonBase<GameData>.Instance.IsDoubleCoin = false;
        CreateSectionManager.Instance.SetDoubleCoin();
        GameUIPanel.Instance.StopDoubleCoinCountDown();

        SingletonBase<GameData>.Instance.totalDoubleCoinTime = SingletonBase<GameData>.Instance.doubleCoinTime;
    }

    void OnDoubleCoinUpdate(float deltaTime) {
        if (!SingletonBase<GameData>.Instance.IsDoubleCoin) return;

        doubleCoinTime -= deltaTime;
        GameUIPanel.Instance.DoubleCoinCountDown(doubleCoinTime);

        if (doubleCoinTime <= 0) EndDoubleCoin();
    }

    public void StartDoubleScore(int timeScale = 1) {
        // Doubling only on the off-to-on change keeps repeated pickups from stacking: a multiplier
        // of 1 becomes 2 and stays 2.
        if (!SingletonBase<GameData>.Instance.IsDoubleScore) {
            SingletonBase<GameData>.Instance.IsDoubleScore = true;
            SingletonBase<GameData>.Instance.ScoreMultiple *= 2;
        }
        doubleScoreTime = SingletonBase<GameData>.Instance.doubleScoreTime * timeScale;

        if (SingletonBase<GameData>.Instance.totalDoubleScoreTime > doubleScoreTime) {
            doubleScoreTime = SingletonBase<GameData>.Instance.totalDoubleScoreTime;
        }

        SingletonBase<GameData>.Instance.totalDoubleScoreTime = doubleScoreTime;
    }

    void EndDoubleScore() {
        SingletonBase<GameData>.Instance.IsDoubleScore = false;
        // Example: 2 halves back to 1; if the score was never doubled, 1 halves below 1 and the
        // clamp restores 1.
        SingletonBase<GameData>.Instance.ScoreMultiple /= 2;
        if (SingletonBase<GameData>.Instance.ScoreMultiple < 1) {
            SingletonBase<GameData>.Instance.ScoreMultiple = 1;
        }
        GameUIPanel.Instance.StopDoubleScoreCountDown();

        SingletonBase<GameData>.Instance.totalDoubleScoreTime = SingletonBase<GameData>.Instance.doubleScoreTime;
    }

    void OnDoubleScoreUpdate(float deltaTime) {
        if (!SingletonBase<GameData>.Instance.IsDoubleScore) return;

        doubleScoreTime -= deltaTime;
        GameUIPanel.Instance.DoubleScoreCountDown(doubleScoreTime);

        if (doubleScoreTime <= 0) EndDoubleScore();
    }

    public void StartProtectShield(float time = 0) {
        // Starting a shield first ends dizziness, and a time of 0 or less falls back to GameData's
        // base shield time.
        PlayerController.Instance.EndDizz();

        SingletonBase<GameData>.Instance.IsProtectShield = true;
        protectShieldTime = time <= 0 ? SingletonBase<GameData>.Instance.protectShieldTime : time;
        allShieldTime = protectShieldTime;

        if (SingletonBase<GameData>.Instance.totalProtextShieldTime > protectShieldTime) {
            protectShieldTime = SingletonBase<GameData>.Instance.totalProtextShieldTime;
            allShieldTime = protectShieldTime;
        }

        SingletonBase<GameData>.Instance.totalProtextShieldTime = protectShieldTime;

        particleCon.ShowParticle(PlayerParticleControl.PlayerParticleType.Shield, 0, transform);
        // Finds the shield instance by name as a child of this transform, which relies on the
        // ShowParticle call just above having parented it here. Renderer.material gives this
        // renderer its own material instance.
        shieldMaterial = transform.Find("tx_hudun_01").GetComponent<Renderer>().material;

        isShieldEndTips = false;
    }

    /// <summary>
    /// Brightness rises from 1 to 10 over 0.2 s and falls back over 0.3 s, for six loops. The
    /// flashing therefore lasts about 3 s, the same span as the warning threshold in
    /// OnProtectShieldUpdate.
    /// </summary>
    void ShieldShine() {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(DOTween.To(() => { return shieldBrightness; }, x => { shieldBrightness = x; }, 10, 0.2f));
        sequence.Append(DOTween.To(() => { return shieldBrightness; }, x => { shieldBrightness = x; }, 1, 0.3f));

        sequence.OnUpdate(() => {
            shieldMaterial.SetFloat("_Brightness", shieldBrightness);
        });

        sequence.SetLoops(6);
    }

    /// <summary>
    /// Plays the break sound and effect, then ends the shield at once, whatever time is left.
    /// </summary>
    public void StopProtectShield() {
        AudioManager.Instance.PlaySound(SoundName.ShieldExplore);
        SceneParticleController.Instance.PlayParticle("tx_hudunbaozha_01", transform.position, 1.5f, transform);
        EndProtectShield();
    }

    void EndProtectShield() {
        isShieldEndTips = false;
        SingletonBase<GameData>.Instance.IsProtectShield = false;
        GameUIPanel.Instance.StopSheildCountDown();

        particleCon.HideParticle(PlayerParticleControl.PlayerParticleType.Shield);

        SingletonBase<GameData>.Instance.totalProtextShieldTime = SingletonBase<GameData>.Instance.protectShieldTime;
    }

    void OnProtectShieldUpdate(float deltaTime) {
        if (!SingletonBase<GameData>.Instance.IsProtectShield) return;

        // The countdown pauses, without ending, while IsAircraft is set.
        if (SingletonBase<GameData>.Instance.IsAircraft) return;

        protectShieldTime -= deltaTime;

        // The warning flash starts once per shield, when under 3 s remain; both StartProtectShield
        // and EndProtectShield reset isShieldEndTips.
        if (!isShieldEndTips && protectShieldTime < 3) {
            isShieldEndTips = true;
            ShieldShine();
        }

        // Example: a shield started at 10 s with 2.5 s left gives a fill of 0.25.
        float fillAmount = protectShieldTime / allShieldTime;
        GameUIPanel.Instance.SheildCountDown(fillAmount);
        if (protectShieldTime <= 0) EndProtectShield();
    }
}
