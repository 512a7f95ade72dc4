/*
 * Fades in a background particle object by tweening the alpha of its material's _TintColor from 0
 * to 0.5 over three seconds, and hides it by deactivating it. Instance refers to whichever
 * BgCamera ran Awake last.
 */
using DG.Tweening;
using UnityEngine;

public class BgCamera : MonoBehaviour
{
    public static BgCamera Instance;
    public GameObject BgPS;
    public MeshRenderer psMeshRenderer;
    Vector4 psColor;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        psColor = new Vector4(0.5f, 0.5f, 0.5f, 0);
        // The tint starts at zero alpha. Because it is the shared material, every renderer using
        // it changes too.
        psMeshRenderer.sharedMaterial.SetColor("_TintColor", psColor);
    }

    public void ShowBgPS()
    {
        // The tween drives psColor and copies it into the material on each update.
        DG.Tweening.DOTween.To(() => psColor, x =>
        {
            psColor = x;
        }, new Vector4(0.5f, 0.5f, 0.5f, 0.5f), 3)
            .OnUpdate(() =>
            {
                psMeshRenderer.sharedMaterial.SetColor("_TintColor", psColor);
            });
        BgPS.SetActive(true);
    }

    public void HideBgPS()
    {
        // Alpha is left where the tween stopped, so a later ShowBgPS tweens from that value.
        BgPS.SetActive(false);
    }
}
