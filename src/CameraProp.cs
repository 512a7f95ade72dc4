//**********************设置相机属性道具**********************
public class CameraProp : PropBase {

    /// <summary>
    /// True selects the single-run camera on pickup, false the normal run camera.
    /// </summary>
    public bool isSingleRun=true;

    /// <summary>
    /// Does not call the base GetItem, unlike CheckPointProp.
    /// </summary>
    public override void GetItem()
    {
        if (isSingleRun)
        {
            MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.SingleRun);
        }
        else
        {
            MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.Run);
        }
    }
}
