using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns every panel, kept under this UI root, and the stack of open panels. The top panel is the
/// current one; showing another panel over it pauses it, and closing the panel above resumes it.
/// </summary>
public class UIManager : MonoSingletonBase<UIManager>
{
    private Dictionary<PanelType, BasePanel> panelDict = new Dictionary<PanelType, BasePanel>();

    /// <summary>
    /// Open panels, bottom first.
    /// </summary>
    private List<BasePanel> panelStack = new List<BasePanel>();

    private GraphicRaycaster graphicRaycaster;

    /// <summary>
    /// A closing panel's HideAction handed on by SetPassHideAction; it becomes the HideAction of the
    /// next panel of passPanelType that is shown.
    /// </summary>
    private Action passHideAction;
    private PanelType passPanelType = PanelType.None;

    /// <summary>
    /// The panel on top of the stack.
    /// </summary>
    [HideInInspector]
    public PanelType CurPanelType;

    /// <summary>
    /// Whether the back key may close the current panel. Off during the first run's guide and
    /// while flying in space.
    /// </summary>
    [HideInInspector]
    public bool isCanBack;

    /// <summary>
    /// Loads every panel from Resources/UI/Panel/&lt;PanelType&gt;, inits it (this sets the panels'
    /// static Instance fields) and hides it. GuidePanel is not a BasePanel: it is only placed under
    /// the root and inits through its singleton.
    /// </summary>
    public override void Init()
    {
        graphicRaycaster = GetComponent<GraphicRaycaster>();
        CurPanelType = PanelType.None;
        isCanBack = true;
        foreach (PanelType panelType in Enum.GetValues(typeof(PanelType)))
        {
            if (panelType == PanelType.None)
            {
                continue;
            }
            GameObject panelGo = Instantiate(Resources.Load<GameObject>("UI/Panel/" + panelType));
            panelGo.name = panelType.ToString();
            panelGo.transform.SetParent(transform);
            BasePanel panel = panelGo.GetComponent<BasePanel>();
            if (panel == null)
            {
                continue;
            }
            panel.panelType = panelType;
            panel.Init();
            panelGo.SetActive(false);
            panelDict.Add(panelType, panel);
        }
    }

    /// <summary>
    /// Opens the panel on top, in front of the others; onHide runs once when it hides (see
    /// BasePanel.Hide). A panel that is already open moves to the top.
    /// </summary>
    public void ShowPanel(PanelType panelType, Action onHide = null)
    {
        BasePanel panel = panelDict[panelType];
        if (passHideAction != null && passPanelType == panelType)
        {
            onHide = passHideAction + onHide;
            passHideAction = null;
            passPanelType = PanelType.None;
        }
        panel.HideAction = onHide;
        panel.isClosing = false;

        BasePanel underPanel = panelStack.Count > 0 ? panelStack[panelStack.Count - 1] : null;
        panelStack.Remove(panel);
        panelStack.Add(panel);
        CurPanelType = panelType;
        // 最上层的面板排在最前，挡住下面面板的点击
        panel.transform.SetAsLastSibling();

        // The stack is settled before Show, so a panel that opens another one while showing (as
        // HomePanel does with the offline reward) puts it above itself.
        if (underPanel != null && underPanel != panel)
        {
            underPanel.Pause();
        }
        panel.Show();
    }

    /// <summary>
    /// Closes an open panel; a panel that is not open is ignored. When it was the top one, the
    /// panel below becomes current and resumes before the closing panel's HideAction can open the
    /// next one.
    /// </summary>
    public void HidePanel(PanelType panelType)
    {
        BasePanel panel = panelDict[panelType];
        int index = panelStack.IndexOf(panel);
        if (index < 0)
        {
            return;
        }
        panelStack.RemoveAt(index);
        panel.isClosing = true;

        bool wasTop = index == panelStack.Count;
        if (wasTop)
        {
            BasePanel topPanel = panelStack.Count > 0 ? panelStack[panelStack.Count - 1] : null;
            CurPanelType = topPanel != null ? topPanel.panelType : PanelType.None;
            if (topPanel != null)
            {
                topPanel.Resume();
            }
        }
        panel.Hide();
    }

    /// <summary>
    /// Hands the closing panel's HideAction on to the next panel, which runs it when it hides in
    /// turn.
    /// </summary>
    public void SetPassHideAction(PanelType panelType, PanelType nextPanelType)
    {
        passHideAction = panelDict[panelType].HideAction;
        passPanelType = nextPanelType;
    }

    /// <summary>
    /// Turns touches on the UI on or off, e.g. while a panel tween runs.
    /// </summary>
    public void SetGraphicRaycasterState(bool isEnabled)
    {
        graphicRaycaster.enabled = isEnabled;
    }

    /// <summary>
    /// The back key closes the top panel while going back is allowed; the last open panel stays.
    /// </summary>
    private void Update()
    {
        if (isCanBack && Input.GetKeyDown(KeyCode.Escape) && panelStack.Count > 1)
        {
            panelStack[panelStack.Count - 1].OnCloseClick();
        }
    }
}
