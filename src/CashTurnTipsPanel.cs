/// <summary>
/// Logs an introduce event each time the panel is shown.
/// </summary>
public class CashTurnTipsPanel : BasePanel
{
    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_TurntableIntroduce);
    }
}
