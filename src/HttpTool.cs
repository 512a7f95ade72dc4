using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// HTTP GET requests to the rank server named by BuildSetting.serverUrl. A request runs beside the
/// frames; its reply text is handed back on the main loop, in the first frame after it arrives.
/// </summary>
public class HttpTool : MonoSingletonBase<HttpTool>
{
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
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.timeout = 3;
            yield return request.SendWebRequest();

            string result = "";
            if (request.result == UnityWebRequest.Result.Success)
            {
                result = request.downloadHandler.text;
            }
            else
            {
                Debug.Log("HttpTool: " + url + " failed: " + request.error);
            }
            callback(result);
        }
    }
}
