using System;

/// <summary>
/// 离线奖励: on the first return to the home screen after a start, offers the reward for the
/// time since the last quit. OfflinePanel works out the amounts and caps the time at 4 hours.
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

        TimeSpan timeSpan = DateTime.Now - SingletonBase<PlayerData>.Instance.LastQuitTime;
        if ((int)timeSpan.TotalMinutes > 0)
        {
            UIManager.Instance.ShowPanel(PanelType.OfflinePanel);
        }
    }
}
