/*
 * Singleton loading overlay: Init shows it, Show reports the loading screen to analytics and picks
 * a random tip, and callers drive the slider through SetProgress until Hide turns it off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using VacuumShaders.TheWorldIsCurved;

public class LoadingPanel : MonoSingletonBase<LoadingPanel>
{
    //UI相关
    public Slider slider;
    public TextMeshProUGUI tipsTxt;
    public GameObject infoGo;

    private List<string> tips = new List<string> { "通关宝箱奖励空间可获得装备宝箱", "成长有一系列有趣的挑战任务，完成可获得丰富的奖励", "每拯救一个城市都可获得新的奥特超人！" };

    public override void Init()
    {
        Show();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Loading);

        // Random.Range with int bounds excludes the upper one, so each of the three tips has an
        // equal chance.
        tipsTxt.text = tips[Random.Range(0, tips.Count)];

        infoGo.SetActive(BuildSetting.Instance.showCompanyInfo);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetProgress(float value)
    {
        slider.value = value;
    }
}
