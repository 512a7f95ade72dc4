/*
 * Collects a nickname, validates it locally, stores it in PlayerData and sends it to the server
 * through HttpTool. The response handler then asks RankPanel to refresh or shows a toast, and
 * closes the panel in either case. Init fills the user id label from a slice of the device
 * password.
 */
using System.Collections.Generic;
using MiniJSON;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//昵称
public class NickNamePanel : BasePanel
{
    public TextMeshProUGUI userId;

    public TextMeshProUGUI errorTip;

    public InputField nickName;

    private string nickNameStr;

    public override void Init()
    {
        base.Init();
        // Substring(10,12) takes twelve characters starting at index ten, so the source string
        // must be at least 22 characters long.
        userId.text = "u"+SingletonBase<DeviceTool>.Instance.GetUserPassword().Substring(10,12);
        errorTip.text = "";
        errorTip.gameObject.SetActive(true);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    #region 更改昵称

    public void SureOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        errorTip.text = "";

        // Checks run in order: empty after trimming, longer than 7 characters, characters outside
        // ASCII letters, digits and the CJK range in the pattern, then the sensitive-word list.
        // The first failure writes errorTip and stops.
        nickNameStr = nickName.text;
        nickNameStr = nickNameStr.Trim();

        if (string.IsNullOrEmpty(nickNameStr))
        {
            errorTip.text = "昵称不能为空！";
            return;
        }

        if (nickNameStr.Length > 7)
        {
            errorTip.text = "亲，昵称太长了！";
            return;
        }

        if (!Regex.IsMatch(nickNameStr, "^[A-Za-z0-9\u4e00-\u9fbb]+$"))
        {
            errorTip.text = "昵称包含非法字符！";
            return;
        }

        if (BleakWordData.GetInstance().IsIllegal(nickNameStr))
        {
            errorTip.text = "昵称包含敏感词！";
            return;
        }

        // Stored locally before the request is sent, so the name stays changed even if the server
        // later reports an error.
        SingletonBase<PlayerData>.Instance.NickName = nickNameStr;
        SendCreateRequest();

    }

    void SendCreateRequest()
    {
        // The waiting panel stays up until OnCreateFinished hides it.
        MonoSingletonBase<WaitForPanel>.Instance.Show();

        Dictionary<string, object> values = new Dictionary<string, object>();

        values.Add("type", 1);
        values.Add("packageName", SingletonBase<DeviceTool>.Instance.GetPackageName());
        values.Add("userMark", SingletonBase<DeviceTool>.Instance.GetUserId());
        values.Add("nickName", SingletonBase<PlayerData>.Instance.NickName);
        values.Add("headImage", SingletonBase<PlayerData>.Instance.CurRoleId);
        MonoSingletonBase<HttpTool>.Instance.Get("info", values, OnCreateFinished);
    }

    void OnCreateFinished(string result)
    {
        MonoSingletonBase<WaitForPanel>.Instance.Hide();
        if (result == null || result == "")
        {
            MonoSingletonBase<PlatformSetting>.Instance.ShowToast("亲，服务器正在维护哦！");
            return;
        }
        // Expects a JSON object with an "error" field, where 0 means success.
        Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(result);

        int error = System.Convert.ToInt32(data["error"]);

        if (error == 0)
        {
            RankPanel.Instance.SendUpdateRequest();
        }
        else
        {
            MonoSingletonBase<PlatformSetting>.Instance.ShowToast("亲，服务器正在维护哦！");
        }

        // Closes whether or not the request succeeded.
        OnCloseClick();
    }

    #endregion

}
