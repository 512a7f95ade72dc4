/// <summary>
/// Picking it up shows or hides the background camera's particle effect, as isShowPS says.
/// </summary>
public class BgPsProp : PropBase
{
    public bool isShowPS = true;

    public override void GetItem()
    {

        if (isShowPS)
        {
            BgCamera.Instance.ShowBgPS();
        }
        else
        {
            BgCamera.Instance.HideBgPS();
        }
    }


}
