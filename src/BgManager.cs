/*
 * Switches the shared background between a UI backdrop and an in-game backdrop, and loads the
 * matching sky and city sprites from the UI atlas for a scene type. Init starts on the UI backdrop
 * with the City scene's art.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BgManager : MonoSingletonBase<BgManager>
{
    public Image bgUI;
    public Image bgGame;
    public Image cityLeft;
    public Image cityRight;

    public override void Init()
    {
        ShowUI();
    }

    public void ShowUI()
    {
        bgUI.gameObject.SetActive(true);
        bgGame.gameObject.SetActive(false);
        SetCity(SceneType.City);
    }

    public void ShowGame(SceneType sceneType)
    {
        bgGame.gameObject.SetActive(true);
        bgUI.gameObject.SetActive(false);
        SetCity(sceneType);
    }

    public void SetCity(SceneType sceneType)
    {
        // The sprite suffix is the enum value plus one, except for SkyCity, which also subtracts
        // ten; for example, a scene value of 0 selects sky1 and city1.
        int index = (int) sceneType + 1;
        if (sceneType == SceneType.SkyCity)
        {
            index = index - 10;
        }
        bgUI.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,"sky" + index);
        bgGame.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,"sky" + index);
        cityLeft.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,"city" + index);
        cityRight.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,"city" + index);
        // SetNativeSize resizes both city images to the pixel size of their new sprites, because
        // sprites can differ in size between scenes.
        cityLeft.SetNativeSize();
        cityRight.SetNativeSize();
    }
}
