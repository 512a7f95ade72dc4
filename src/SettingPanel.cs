/*
 * Settings panel that copies the stored music, sound and quality choices onto its toggles and
 * writes each toggle change back to the shared PlayerSettingData singleton. Init first sets the
 * toggles from the stored values and only then attaches the change listeners, so those first
 * assignments play no click and write nothing back. The music and sound switches slide a knob with
 * DOTween and change its label. Turning music off also sets AudioManager's music volume to 0.
 * Showing and hiding the panel each request an ad at a fixed spot, and showing also logs a
 * settings-UI event.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class SettingPanel : BasePanel
{
    //音乐声音
    public Toggle musicToggle;
    public Toggle soundToggle;
    //低中高
    public Toggle lowToggle;
    public Toggle middleToggle;
    public Toggle highToggle;

    public Transform musicBtn;
    public Transform soundBtn;

    public TextMeshProUGUI musicText;
    public TextMeshProUGUI soundText;
 
    public override void Init()
    {
        base.Init();

        musicToggle.isOn = SingletonBase<PlayerSettingData>.Instance.MusicState;
        soundToggle.isOn = SingletonBase<PlayerSettingData>.Instance.SoundState;
        // Passing 0 as the duration snaps each knob straight to its stored side instead of
        // animating it from where the prefab placed it.
        SetPosition(musicBtn, musicText, SingletonBase<PlayerSettingData>.Instance.MusicState, 0);
        SetPosition(soundBtn, soundText, SingletonBase<PlayerSettingData>.Instance.SoundState, 0);

        // Exactly one quality toggle is switched on, the one matching the stored level. If the
        // stored level is some other value, all three stay off.
        lowToggle.isOn = SingletonBase<PlayerSettingData>.Instance.QualityLevel == DeviceQualityLevel.Low;
        middleToggle.isOn = SingletonBase<PlayerSettingData>.Instance.QualityLevel == DeviceQualityLevel.Middle;
        highToggle.isOn = SingletonBase<PlayerSettingData>.Instance.QualityLevel == DeviceQualityLevel.High;

        // Listeners are attached after the isOn assignments above. Attaching them earlier would
        // run the handlers during Init, playing clicks and rewriting the settings.
        musicToggle.onValueChanged.AddListener(MusicOnValueChange);
        soundToggle.onValueChanged.AddListener(SoundOnValueChange);
        lowToggle.onValueChanged.AddListener(LowOnValueChange);
        middleToggle.onValueChanged.AddListener(MiddleOnValueChange);
        highToggle.onValueChanged.AddListener(HighOnValueChange);

    }
    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Setting);
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SettingPanelStart, null, false);
    }
    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SettingPanelEnd, null, false);
    }
    /// <summary>
    /// 设置按钮位置
    /// </summary>
    private void SetPosition(Transform btnTran, TextMeshProUGUI btnText, bool isOn, float moveTime = 0.3f)
    {
        // The knob sits at local x 65 when on and -65 when off. The default 0.3 s move uses
        // OutQuart easing.
        float posX = isOn ? 65 : -65;
        btnTran.DOLocalMoveX(posX, moveTime).SetEase(Ease.OutQuart);
        btnText.text = isOn ? "开" : "关";
    }
    /// <summary>
    /// 开关音乐
    /// </summary>
    private void MusicOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SetPosition(musicBtn, musicText, isOn);
        // Music state is stored and the volume forced to 100 or 0. Sound below only stores its
        // state and changes no volume here.
        SingletonBase<PlayerSettingData>.Instance.MusicState = isOn;
        AudioManager.Instance.MusicVolume = isOn ? 100 : 0;
    }

    /// <summary>
    /// 开关声音
    /// </summary>
    private void SoundOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SetPosition(soundBtn, soundText, isOn);
        SingletonBase<PlayerSettingData>.Instance.SoundState = isOn;
    }
    /// <summary>
    /// 开关低
    /// </summary>

    private void LowOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SingletonBase<PlayerSettingData>.Instance.QualityLevel = DeviceQualityLevel.Low;
    }
    /// <summary>
    /// 开关中
    /// </summary>
    private void MiddleOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SingletonBase<PlayerSettingData>.Instance.QualityLevel = DeviceQualityLevel.Middle;
    }
    /// <summary>
    /// 开关高
    /// </summary>
    private void HighOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SingletonBase<PlayerSettingData>.Instance.QualityLevel = DeviceQualityLevel.High;
    }
    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        OnCloseClick();
    }
}
