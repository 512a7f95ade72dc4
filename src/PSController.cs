/*
 * Shows or hides its own GameObject and switches six assigned GameObjects for the home page.
 * ShowPage turns on the role pair for RolePage or the equip pair for EquipPage and always turns
 * the platform pair off. ShowPlatformPS turns the platform pair back on.
 */
using UnityEngine;

public class PSController : MonoSingletonBase<PSController>
{
    public GameObject platformPS;
    public GameObject platformBottomPS;
    public GameObject roleBgPS;
    public GameObject equipBgPS;
    public GameObject roleSelectPS;
    public GameObject equipSelectPS;

    public override void Init()
    {

    }
    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowPage(HomePageType pageType)
    {
        roleSelectPS.SetActive(pageType == HomePageType.RolePage);
        equipSelectPS.SetActive(pageType == HomePageType.EquipPage);

        roleBgPS.SetActive(pageType == HomePageType.RolePage);
        equipBgPS.SetActive(pageType == HomePageType.EquipPage);

        platformPS.SetActive(false);
        platformBottomPS.SetActive(false);
    }

    public void ShowPlatformPS()
    {
        platformPS.SetActive(true);
        platformBottomPS.SetActive(true);
    }
}
