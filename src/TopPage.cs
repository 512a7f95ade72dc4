/*
 * Top bar with energy, crystal and jewel counts. Init writes the current counts and subscribes to
 * PlayerData change events, whose handlers write the new value. Each currency button plays a
 * click, adds 10000 of that currency in test mode, then opens the tips panel for it; the shop and
 * settings buttons just open their panels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class TopPage : BasePage
{
    public static TopPage Instance;

    public TextMeshProUGUI energyText;
    public TextMeshProUGUI crystalText;
    public TextMeshProUGUI jewelText;

    public override void Init()
    {
        Instance = this;
        energyText.text = PlayerData.Instance.GetPropNum(PropType.Energy).ToString();
        crystalText.text = PlayerData.Instance.GetPropNum(PropType.Crystal).ToString();
        jewelText.text = PlayerData.Instance.GetPropNum(PropType.Jewel).ToString();
        // Handlers receive the new total, not a delta, and overwrite the text.
        PlayerData.Instance.EnergyChange += new System.Action<int>(EnergyChangeEvent);
        PlayerData.Instance.CrystalChange += new System.Action<int>(CrystalChangeEvent);
        PlayerData.Instance.JewelChange += new System.Action<int>(JewelChangeEvent);
    }

    private void EnergyChangeEvent(int num)
    {
        energyText.text = num.ToString();
    }

    private void CrystalChangeEvent(int num)
    {
        crystalText.text = num.ToString();
    }

    private void JewelChangeEvent(int num)
    {
        jewelText.text = num.ToString();
    }

    public void EnergyOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        if (BuildSetting.Instance.TestMode)
        {
            // Granting first means the tips panel opens after the count has already changed.
            PlayerData.Instance.AddPropNum(PropType.Energy, 10000);
        }

        TipsPanel.Instance.InitData(PropType.Energy);
        UIManager.Instance.ShowPanel(PanelType.TipsPanel);
    }

    public void CrystalOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        if (BuildSetting.Instance.TestMode)
        {
            PlayerData.Instance.AddPropNum(PropType.Crystal, 10000);
        }

        TipsPanel.Instance.InitData(PropType.Crystal);
        UIManager.Instance.ShowPanel(PanelType.TipsPanel);
    }

    public void JewelOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        if (BuildSetting.Instance.TestMode)
        {
            PlayerData.Instance.AddPropNum(PropType.Jewel, 10000);
        }

        TipsPanel.Instance.InitData(PropType.Jewel);
        UIManager.Instance.ShowPanel(PanelType.TipsPanel);
    }

    public void ShopOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.ShopPanel);
    }

    public void SettingOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.SettingPanel);
    }
}
