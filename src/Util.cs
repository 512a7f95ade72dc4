/*
 * Stateless helpers for layer changes, numeric id encoding, screen aspect checks, time and
 * game-count formatting, and JSON-based cloning.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Newtonsoft.Json;
using Random = UnityEngine.Random;

public class Util
{
    public static void ChangeLayer(Transform parentTran, int layer, bool isChild = true)
    {
        parentTran.gameObject.layer = layer;
        if (!isChild)
        {
            return;
        }
        for (int i = 0; i < parentTran.childCount; i++)
        {
            // The recursive call uses the default isChild, so the whole subtree changes layer.
            ChangeLayer(parentTran.GetChild(i), layer);
        }
    }

    public static int GetModelId(int modelIndex)
    {
        // Index 3 gives id 301; GetModelIndex(301) returns 3 and GetModelLevel(301) returns 1, the
        // last digit.
        return modelIndex * 100 + 1;
    }

    public static int GetModelIndex(int modelId)
    {
        return modelId / 100;
    }

    public static int GetModelLevel(int modelId)
    {
        return modelId % 10;
    }

    public static int GetBuildingId(int cityIndex, int buildingIndex, int buildingLevel)
    {
        // City 0, building 2, level 1 gives 100 + 20 + 1 + 1 = 122.
        return (cityIndex + 1) * 100 + buildingIndex * 10 + buildingLevel + 1;
    }


    #region UI适配

    /// <summary>
    /// 是否长屏
    /// </summary>
    /// <returns></returns>
    public static bool GetIsLongScreen()
    {
        // True for screens taller than about 16:9: 1080x2340 gives 2.17 and is long, while
        // 1080x1920 gives 1.777 and is not.
        if (Screen.height * 1f / Screen.width > 1.78f)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 刘海屏
    /// </summary>
    /// <returns></returns>
    public static float GetScreenNotch()
    {
        float screenRate = 1.7777778f;
        // Returns an 80 offset only for screens taller than 16:9 that are at least 720 wide.
        if ((Screen.height*1f / Screen.width > screenRate) && Screen.width >= 720)
        { 
            return 80f ;
        }
        return 0;
    }
    #endregion

    public static string TimeFormatString(int second)
    {
        // 3725 seconds gives 1 hour, remainder 125, 2 minutes and 5 seconds, so "01:02:05";
        // PadLeft only pads, so 100 or more hours print three digits.
        int hour = (second / 3600);
        //算出剩余秒数
        int remainder = (second % 3600);
        //余下的秒数用60去除得出的是分钟
        int minute = (remainder / 60);
        //余下的秒数
        int sec = (remainder % 3600) % 60;
        string hourText = hour.ToString().PadLeft(2, '0');
        string minuteText = minute.ToString().PadLeft(2, '0');
        string secText = sec.ToString().PadLeft(2, '0');
        return string.Format("{0}:{1}:{2}", hourText, minuteText, secText);
    }

    public static void DebugObject(object obj)
    {
    }

    public static string GetGameCountFormat(int gameCount)
    {
        // Buckets counts: below 6 as the number itself, 6 to 10 as "6-10", and anything higher as
        // "11+".
        if (gameCount < 6)
        {
            return gameCount.ToString();
        }
        else if (gameCount < 11)
        {
            return "6-10";
        }
        return "11+";
    }

    public static T DeepCloneObject<T>(T obj)
    {
        // Copies by a JSON round trip, so only members Newtonsoft.Json serializes survive.
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
    }
}
