/*
 * A plain tips popup: Init publishes the panel through the static Instance, and InitData writes
 * the given string into its label, while Show and close defer to BasePanel.
 */
#region Namespace
using DG.Tweening;
using TMPro;
using UnityEngine;
#endregion
public class FreeToyTipsPanel : BasePanel
{
    public static FreeToyTipsPanel Instance;
    //提示
    public TextMeshProUGUI tipsTxt;
    public override void Init()
    {
        base.Init();
        Instance = this;
    }
    public override void OnCloseClick()
    {
        base.OnCloseClick();
    }
    public void InitData(string tips)
    {
        tipsTxt.text = tips;
    }

    public override void Show()
    {
        base.Show();
    }
}
