// Stand-in for the game's rank server (the real one isn't reachable): keeps the players' nicknames and
// scores in memory and answers the game's HttpTool requests on http://127.0.0.1:<port>/ (port from the
// first argument, default 8787). Every answer is JSON with "error": 0 for success, 1 for a bad request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

public static class RankServer
{
    /// <summary>What the server knows about one player (by userMark).</summary>
    private class Player
    {
        public string userMark;
        public string packageName;
        public string nickName = "";
        public int headImage;
        public int score;
        public bool hasScore;
        public long scoreOrder;
        public string season;
        public int seasonScore;
        public long seasonOrder;
    }

    private static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    private static long scoreCount;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8787;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("[rank-server] listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string path = context.Request.Url.AbsolutePath.Trim('/');
            object reply = Handle(path, context.Request.QueryString);
            string json = JsonSerializer.Serialize(reply);
            Console.WriteLine("[rank-server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + json);
            byte[] body = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private static object Handle(string path, NameValueCollection query)
    {
        switch (path)
        {
            case "info": return Info(query);
            case "update": return Update(query);
            case "rank": return Rank(query);
            case "season": return Season(query);
            default: return Error();
        }
    }

    /// <summary>info?type=1&amp;packageName&amp;userMark&amp;nickName&amp;headImage: sets the player's name and head image.</summary>
    private static object Info(NameValueCollection query)
    {
        if (query["type"] != "1" || string.IsNullOrEmpty(query["userMark"]) || string.IsNullOrEmpty(query["nickName"])
            || !int.TryParse(query["headImage"], out int headImage))
        {
            return Error();
        }
        Player player = GetPlayer(query["userMark"]);
        player.packageName = query["packageName"];
        player.nickName = query["nickName"];
        player.headImage = headImage;
        return Ok();
    }

    /// <summary>update?packageName&amp;userMark&amp;nickName&amp;score: stores the player's best score (and name when sent).</summary>
    private static object Update(NameValueCollection query)
    {
        if (string.IsNullOrEmpty(query["userMark"]) || !int.TryParse(query["score"], out int score))
        {
            return Error();
        }
        Player player = GetPlayer(query["userMark"]);
        if (!string.IsNullOrEmpty(query["nickName"])) player.nickName = query["nickName"];
        if (!player.hasScore || score != player.score)
        {
            player.scoreOrder = ++scoreCount;
        }
        player.score = score;
        player.hasScore = true;
        // The season's score: the best one sent since the season began.
        string season = CurrentSeason();
        if (player.season != season || score > player.seasonScore)
        {
            player.season = season;
            player.seasonScore = score;
            player.seasonOrder = ++scoreCount;
        }
        return Ok();
    }

    /// <summary>
    /// rank?userMark&amp;topCount&amp;nearCount: the topCount best players, and nearCount players around
    /// this one (empty until he has a score). Higher scores first; on equal scores, who got there first.
    /// </summary>
    private static object Rank(NameValueCollection query)
    {
        if (string.IsNullOrEmpty(query["userMark"]) || !int.TryParse(query["topCount"], out int topCount)
            || !int.TryParse(query["nearCount"], out int nearCount) || topCount < 0 || nearCount < 0)
        {
            return Error();
        }
        List<Player> ranking = players.Values.Where(p => p.hasScore).OrderByDescending(p => p.score).ThenBy(p => p.scoreOrder).ToList();
        List<object> top = new List<object>();
        for (int i = 0; i < ranking.Count && i < topCount; i++)
        {
            top.Add(Entry(ranking[i], i, ranking[i].score));
        }
        List<object> near = new List<object>();
        int index = ranking.FindIndex(p => p.userMark == query["userMark"]);
        if (index >= 0 && nearCount > 0)
        {
            int first = Math.Max(0, Math.Min(index - nearCount / 2, ranking.Count - nearCount));
            for (int i = first; i < ranking.Count && i < first + nearCount; i++)
            {
                near.Add(Entry(ranking[i], i, ranking[i].score));
            }
        }
        return new Dictionary<string, object> { { "error", 0 }, { "top", top }, { "near", near } };
    }

    /// <summary>
    /// season?seasonCount: the seasonCount best players of the current season (a calendar month, UTC),
    /// by the best score each sent in it; on equal scores, who got there first.
    /// </summary>
    private static object Season(NameValueCollection query)
    {
        if (!int.TryParse(query["seasonCount"], out int seasonCount) || seasonCount < 0)
        {
            return Error();
        }
        string season = CurrentSeason();
        List<Player> ranking = players.Values.Where(p => p.season == season).OrderByDescending(p => p.seasonScore).ThenBy(p => p.seasonOrder).ToList();
        List<object> list = new List<object>();
        for (int i = 0; i < ranking.Count && i < seasonCount; i++)
        {
            list.Add(Entry(ranking[i], i, ranking[i].seasonScore));
        }
        return new Dictionary<string, object> { { "error", 0 }, { "seasonId", season }, { "season", list } };
    }

    private static string CurrentSeason()
    {
        return DateTime.UtcNow.ToString("yyyy-MM", CultureInfo.InvariantCulture);
    }

    private static object Entry(Player p, int index, int score)
    {
        return new Dictionary<string, object>
        {
            { "rank", index + 1 }, { "userMark", p.userMark }, { "nickName", p.nickName }, { "headImage", p.headImage }, { "score", score }
        };
    }

    private static Player GetPlayer(string userMark)
    {
        if (!players.TryGetValue(userMark, out Player player))
        {
            player = new Player { userMark = userMark };
            players.Add(userMark, player);
        }
        return player;
    }

    private static object Ok()
    {
        return new Dictionary<string, object> { { "error", 0 } };
    }

    private static object Error()
    {
        return new Dictionary<string, object> { { "error", 1 } };
    }
}
