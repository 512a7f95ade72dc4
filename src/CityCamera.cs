/*
 * Singleton controller for the home-screen camera that moves it between per-page poses. Init must
 * run first to cache the Camera. ShowPage picks a pose from CameraPosData for the page, then
 * applies position, field of view and far clip.
 */
using DG.Tweening;
using UnityEngine;

public class CityCamera : MonoSingletonBase<CityCamera>
{
    private Camera cityCamera;
    private float farClipPlane;

    public override void Init()
    {
        gameObject.SetActive(true);
        cityCamera = GetComponent<Camera>();
        // OR-ing keeps any depth-texture flags already set while also requesting the depth
        // texture.
        cityCamera.depthTextureMode |= DepthTextureMode.Depth;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowPage(HomePageType pageType)
    {
        // Stops a running CityPage rotation tween, so its stale rotation and far-clip callback
        // cannot override the newly chosen page.
        transform.DOKill();
        ShowCameraConfigure config = null;
        switch (pageType)
        {
            case HomePageType.CityPage:
                config = CameraPosData.Instance.cityCamConfig;
                // CityPage rotation is tweened over 0.8 seconds rather than set directly, so far
                // clip is 320 during the tween and 220 once it completes.
                transform.DORotate(new Vector3(30,0,0),0.8f).OnComplete(() =>
                {
                    cityCamera.farClipPlane = 220;
                });
                farClipPlane = 320;
                break;
            case HomePageType.MainPage:
                config = CameraPosData.Instance.mainCamConfig;
                transform.eulerAngles = config.showRotation;
                farClipPlane = 320;
                break;
            case HomePageType.TaskPage:
                config = CameraPosData.Instance.mainCamConfig;
                transform.eulerAngles = config.showRotation;
                farClipPlane = 100;
                break;
            case HomePageType.RolePage:
                config = CameraPosData.Instance.roleCamConfig;
                transform.eulerAngles = config.showRotation;
                farClipPlane = 100;
                break;
            case HomePageType.EquipPage:
                config = CameraPosData.Instance.equipCamConfig;
                transform.eulerAngles = config.showRotation;
                farClipPlane = 100;
                break;
        }
        // pageType must be one of the five handled pages, since config is dereferenced here.
        transform.position = config.showPos;
        cityCamera.fieldOfView = config.showFieldOfView;
        cityCamera.farClipPlane = farClipPlane;
    }
}
