using UnityEngine;

/// <summary>
/// This install's identity for the rank server: a random id made on first use and kept in a file.
/// </summary>
public class DeviceTool : SingletonBase<DeviceTool>
{
    private const string DeviceIdFile = "DeviceId";
    private string userPassword;

    /// <summary>
    /// The install's secret id (32 hex characters).
    /// </summary>
    public string GetUserPassword()
    {
        if (userPassword == null)
        {
            userPassword = FileTool.ReadFile(DeviceIdFile);
            if (userPassword == null)
            {
                userPassword = System.Guid.NewGuid().ToString("N");
                FileTool.createORwriteFile(DeviceIdFile, userPassword);
            }
        }
        return userPassword;
    }

    /// <summary>
    /// The public user id, the one NickNamePanel shows: "u" and 12 characters of the password.
    /// </summary>
    public string GetUserId()
    {
        return "u" + GetUserPassword().Substring(10, 12);
    }

    public string GetPackageName()
    {
        return Application.identifier;
    }
}
