using System;

/// <summary>
/// On the first return to the home screen after a start, offers the reward for the time away
/// since the last quit. OfflinePanel works out the amounts and caps the time at 4 hours.
/// </summary>
public class OfflineRewardMgr : MonoSingletonBase<OfflineRewardMgr>
{
    /// <summary>
    /// HomePanel.Show calls Init every time; the quit time only counts once per start.
    /// </summary>
    private bool isChecked = false;

    public override void Init()
    {
        if (isChecked)
        {
            return;
        }
        isChecked = true;

        // 存档还没写过：这次启动才建的存档，没有离开的时间
        if (!SingletonBase<PlayerData>.Instance.IsSaved())
        {
            return;
        }

        TimeSpan timeSpan = DateTime.Now - SingletonBase<PlayerData>.Instance.LastQuitTime;
        if ((int)timeSpan.TotalMinutes > 0)
        {
            UIManager.Instance.ShowPanel(PanelType.OfflinePanel);
        }
    }
}
