/*
 * Offers an eight-second flight at the start of a run. In the first game it is free, and later
 * games require a video. Show pauses the game and Hide resumes it, so both claim paths finish by
 * closing the panel. Flight is started only if the player is not already flying.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class AutoFlyPanel : BasePanel
{
    public TextMeshProUGUI descTxt;
    public TextMeshProUGUI titleTxt;

    public GameObject BtnVideo;
    public GameObject BtnFree;
    public Button BtnClose;

    public override void Show()
    {
        base.Show();
        // The first game hides the video and close buttons, leaving only the free button, so the
        // player must take the flight.
        if (SingletonBase<PlayerData>.Instance.GameCount == 1)
        {
            descTxt.text = "获得 <size=88><color=#FFF6B5>8</color></size> 秒飞行能力！";
            BtnVideo.SetActive(false);
            BtnFree.SetActive(true);
            BtnClose.gameObject.SetActive(false);
        }
        else
        {
            descTxt.text = "观看视频获得 <size=88><color=#FFF6B5>8</color></size> 秒飞行能力！";
            BtnVideo.SetActive(true);
            BtnFree.SetActive(false);
            BtnClose.gameObject.SetActive(true);
            // The show statistic is logged only for the video variant.
            MonoSingletonBase<AdManager>.Instance.AdShowStatistics(CollectInfoEvent.EventType.AD_StartAircraft_Show);
        }
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.AutoFlyPanelStart);
        MonoSingletonBase<GameController>.Instance.Pause();
    }

    public void OnAdFlyClick()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_StartAircraft_Click,
            "ckick", SingletonBase<PlayerData>.Instance.GetCityTotalLevel().ToString());
        // If the VideoSkill spot is disabled, the click does nothing and the panel stays open.
        if (MonoSingletonBase<AdManager>.Instance.IsEnable(ADSpot.VideoSkill))
        {
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoSkill, (bool isSuccess) =>
            {
                if (isSuccess)
                {
                    if (!SingletonBase<GameData>.Instance.IsAircraft)
                        PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.AdFly, 1);
                }
                // The panel closes whether the video succeeded or not; only success starts the
                // flight.
                OnCloseClick();
            });
        }
    }

    public void OnFreeClick()
    {
        if (!SingletonBase<GameData>.Instance.IsAircraft)
            PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.AdFly, 1);
        OnCloseClick();
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<GameController>.Instance.Resume();
        // Resume runs before the end ad spot, undoing the Pause from Show.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.AutoFlyPanelEnd);
    }
}
