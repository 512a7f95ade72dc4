/// <summary>
/// Covers the screen while a server request is under way.
/// </summary>
public class WaitForPanel : MonoSingletonBase<WaitForPanel>
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
