using UnityEngine;

/// <summary>
/// Base for the home-screen pages. A page starts hidden after Init and is shown and hidden by the
/// panel or page that owns it; the top and bottom bars skip base.Init and stay visible.
/// </summary>
public class BasePage : MonoBehaviour
{
    public virtual void Init()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
