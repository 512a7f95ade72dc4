using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 服务器请求: HTTP GET to the rank server named by BuildSetting.serverUrl. The reply text is handed
/// back on the main thread in the next frame.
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
        yield return null;

        // 等待请求完成: frames here run as fast as the machine allows, so the next frame waits for
        // the reply (at most the client's timeout), as a frame that waits on the network would.
        string result = "";
        try
        {
            result = task.GetAwaiter().GetResult();
        }
        catch (Exception e)
        {
            Debug.Log("HttpTool: " + url + " failed: " + e.GetBaseException().Message);
        }
        callback(result);
    }
}
