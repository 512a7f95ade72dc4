using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// HTTP GET requests to the rank server named by BuildSetting.serverUrl. A request runs beside the
/// frames; its reply text is handed back on the main loop, in the first frame after it arrives.
/// </summary>
public class HttpTool : MonoSingletonBase<HttpTool>
{
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

    /// <summary>
    /// Sends serverUrl/api?key=value&amp;... and calls callback with the reply text, or with "" when
    /// the server can't be reached or answers with an error status.
    /// </summary>
    public void Get(string api, Dictionary<string, object> values, Action<string> callback)
    {
        List<string> query = new List<string>();
        foreach (KeyValuePair<string, object> pair in values)
        {
            query.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
        }
        string url = BuildSetting.Instance.serverUrl + "/" + api + "?" + string.Join("&", query);
        StartCoroutine(IEGet(url, callback));
    }

    IEnumerator IEGet(string url, Action<string> callback)
    {
        Task<string> task = client.GetStringAsync(url);
        // 每帧看一次请求是否完成
        while (!task.IsCompleted)
        {
            yield return null;
        }

        string result = "";
        if (task.Status == TaskStatus.RanToCompletion)
        {
            result = task.Result;
        }
        else
        {
            Debug.Log("HttpTool: " + url + " failed: " + (task.IsCanceled ? "no reply in time" : task.Exception.GetBaseException().Message));
        }
        callback(result);
    }
}
