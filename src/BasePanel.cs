/*
 * Base behaviour for UI panels: Init caches an optional UIPanelTween, and Show and Hide run its
 * open and close animations before their completion steps. UIManager's graphic raycaster is
 * switched off at the start of Show and Hide and back on in their completion steps. After hiding,
 * a HideAction callback runs unless isPassHideAction was set through SetPassHideAction. Show
 * resets that flag once opening finishes. Subclasses override the virtual hooks and call the base
 * first.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class BasePanel : MonoBehaviour
{
    [HideInInspector]
    public PanelType panelType = PanelType.None;

    protected Vector3 minRectUILayout;
    protected Vector3 maxRectUILayout;

    /// <summary>
    /// Found among children in Init, or on this object itself in OnEnable if still null; when null,
    /// Show and Hide finish at once with no animation.
    /// </summary>
    UIPanelTween panelTween;

    public bool isClosing = false;      //隐藏特效
    public bool isOpening = false;      //开启特效
    public Action HideAction;

    public bool isPassHideAction = false;

    public virtual void Init()
    {
        panelTween = transform.gameObject.GetComponentInChildren<UIPanelTween>();
    }

    /// <summary>
    /// 调用此方法会弹出界面
    /// </summary>
    public virtual void Show()
    {
        UIManager.Instance.SetGraphicRaycasterState(false);
        // A Show that arrives while an opening is still in progress is ignored.
        if (isOpening) return;
        isOpening = true;

        gameObject.SetActive(true);

        if (panelTween != null)
        {
            panelTween.ShowUITween(() =>
            {
                isOpening = false;
                // Moving to the last sibling draws this panel above the other children of the same
                // parent.
                transform.SetAsLastSibling();

                UIManager.Instance.SetGraphicRaycasterState(true);

                isPassHideAction = false;
            });
        }
        else
        {
            isOpening = false;
            transform.SetAsLastSibling();
            UIManager.Instance.SetGraphicRaycasterState(true);
            isPassHideAction = false;
        }
    }

    /// <summary>
    /// 调用此方法会隐藏界面
    /// </summary>
    public virtual void Hide()
    {
        UIManager.Instance.SetGraphicRaycasterState(false);
        if (panelTween != null)
        {
            panelTween.HideUITween(() =>
            {
                UIManager.Instance.SetGraphicRaycasterState(true);
                if (HideAction != null && !isPassHideAction)
                {
                    HideAction();
                }

                // Cleared even when it was skipped, so a skipped callback is dropped rather than
                // kept for a later hide.
                HideAction = null;
            });
        }
        else
        {
            isClosing = false;
            // Without a tween the object is deactivated right here.
            gameObject.SetActive(false);
            UIManager.Instance.SetGraphicRaycasterState(true);
            if (HideAction != null && !isPassHideAction)
            {
                HideAction();
            }

            HideAction = null;
        }
    }

    /// <summary>
    /// Makes this panel's next hide skip HideAction and tells UIManager which panel comes next; the
    /// flag is cleared again when Show completes.
    /// </summary>
    protected void SetPassHideAction(PanelType nextPanelType)
    {
        isPassHideAction = true;
        UIManager.Instance.SetPassHideAction(panelType, nextPanelType);
    }

    public virtual void OnCloseClick()
    {
        if (isClosing) return;
        // Closing goes through UIManager with this panel's type rather than calling Hide directly.
        UIManager.Instance.HidePanel(panelType);
    }

    public virtual void Pause()
    {
        
    }

    public virtual void Resume()
    {
        
    }

    public virtual void ChangeTab(int tabIndex)
    {
        
    }

    void OnEnable()
    {
        if (panelTween == null)
        {
            panelTween = GetComponent<UIPanelTween>();
        }
    }
}
