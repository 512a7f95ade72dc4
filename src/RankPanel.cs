/*
 * Fetches and shows the leaderboard as a chain of three requests. SendUpdateRequest sends the
 * player's score; OnUpdateFinished then asks for the top and nearby lists, and OnRankFinished asks
 * for the season list. Each callback starts the next request only when IsSuccess accepts the
 * reply, so any failure stops the chain at that point. The waiting cover shown in
 * SendUpdateRequest stays up across all three requests. It is hidden either by IsSuccess on
 * failure or by OnSeasonFinished. Instance is set in Init so that other panels can reach this one.
 */
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using TMPro;

/// <summary>
/// Sends the player's best score to the rank server, then shows the best players, the players
/// around this one and the season's best players (kept in SeasonJsonData). A player without a
/// nickname is asked for one first; NickNamePanel then sends the update itself.
/// </summary>
public class RankPanel : BasePanel
{
    public static RankPanel Instance;

    public TextMeshProUGUI myRankTxt;
    public TextMeshProUGUI topTxt;
    public TextMeshProUGUI nearTxt;
    public TextMeshProUGUI seasonTxt;

    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        if (string.IsNullOrEmpty(SingletonBase<PlayerData>.Instance.NickName))
        {
            UIManager.Instance.ShowPanel(PanelType.NickNamePanel);
        }
        else
        {
            SendUpdateRequest();
        }
    }

    public void SendUpdateRequest()
    {
        MonoSingletonBase<WaitForPanel>.Instance.Show();

        Dictionary<string, object> values = new Dictionary<string, object>();
        values.Add("packageName", SingletonBase<DeviceTool>.Instance.GetPackageName());
        values.Add("userMark", SingletonBase<DeviceTool>.Instance.GetUserId());
        values.Add("nickName", SingletonBase<PlayerData>.Instance.NickName);
        values.Add("score", SingletonBase<PlayerData>.Instance.ScoreRecord);
        MonoSingletonBase<HttpTool>.Instance.Get("update", values, OnUpdateFinished);
    }

    void OnUpdateFinished(string result)
    {
        if (!IsSuccess(result))
        {
            return;
        }

        Dictionary<string, object> values = new Dictionary<string, object>();
        values.Add("userMark", SingletonBase<DeviceTool>.Instance.GetUserId());
        values.Add("topCount", (int)SectionSettingData.Instance.topUserCount);
        values.Add("nearCount", (int)SectionSettingData.Instance.nearUserCount);
        MonoSingletonBase<HttpTool>.Instance.Get("rank", values, OnRankFinished);
    }

    void OnRankFinished(string result)
    {
        if (!IsSuccess(result))
        {
            return;
        }

        Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(result);
        List<object> top = (List<object>)data["top"];
        List<object> near = (List<object>)data["near"];
        topTxt.text = GetListText(top);
        nearTxt.text = GetListText(near);

        // 自己的排名在附近榜里
        myRankTxt.text = "未上榜";
        string userMark = SingletonBase<DeviceTool>.Instance.GetUserId();
        for (int i = 0; i < near.Count; i++)
        {
            Dictionary<string, object> entry = (Dictionary<string, object>)near[i];
            if ((string)entry["userMark"] == userMark)
            {
                // The rank value is turned into text by string concatenation, whatever numeric
                // type the parser produced.
                myRankTxt.text = "我的排名：" + entry["rank"];
            }
        }

        Dictionary<string, object> values = new Dictionary<string, object>();
        values.Add("seasonCount", (int)SectionSettingData.Instance.seasonUserCount);
        MonoSingletonBase<HttpTool>.Instance.Get("season", values, OnSeasonFinished);
    }

    void OnSeasonFinished(string result)
    {
        if (!IsSuccess(result))
        {
            return;
        }
        MonoSingletonBase<WaitForPanel>.Instance.Hide();

        // 赛季榜先存档，再从存档显示
        SingletonBase<SeasonJsonData>.Instance.SetJsonData(result);
        Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(SingletonBase<SeasonJsonData>.Instance.GetJsonData());
        seasonTxt.text = GetListText((List<object>)data["season"]);
    }

    /// <summary>
    /// An empty reply or an error closes the waiting cover and shows the maintenance toast.
    /// </summary>
    bool IsSuccess(string result)
    {
        // A null or empty reply fails without parsing. Otherwise the "error" value goes through
        // Convert.ToInt32, which accepts the long or double MiniJSON gives for numbers, and only 0
        // counts as success.
        if (!string.IsNullOrEmpty(result) && System.Convert.ToInt32(((Dictionary<string, object>)Json.Deserialize(result))["error"]) == 0)
        {
            return true;
        }
        MonoSingletonBase<WaitForPanel>.Instance.Hide();
        MonoSingletonBase<PlatformSetting>.Instance.ShowToast("亲，服务器正在维护哦！");
        return false;
    }

    /// <summary>
    /// One line per player: "rank. nickname score".
    /// </summary>
    string GetListText(List<object> list)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> entry = (Dictionary<string, object>)list[i];
            sb.AppendLine(string.Format("{0}. {1} {2}", entry["rank"], entry["nickName"], entry["score"]));
        }
        // TrimEnd drops the newline after the last line; an empty list gives an empty string.
        return sb.ToString().TrimEnd();
    }
}
