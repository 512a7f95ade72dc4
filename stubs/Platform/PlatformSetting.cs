// Stand-in for PlatformSetting, the game's bridge to the phone's native platform (no phone here): Init keeps
// the bridge through scene loads, ShowToast prints the toast as a "[toast] ..." line.
using UnityEngine;

public class PlatformSetting : MonoSingletonBase<PlatformSetting>
{
    /// <summary>Sets up the native bridge; its object lives on through scene loads.</summary>
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>Shows a short native message over the game.</summary>
    public void ShowToast(string text)
    {
        Debug.Log("[toast] " + text);
    }
}
