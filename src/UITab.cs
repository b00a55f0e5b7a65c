/*
 * Represents one tab button. A click passes this tab to its UITabHost. ShowPanel turns the tab's
 * panel on or off, hands the state to its UITabController for colour and animation, and keeps the
 * button enabled only while the tab is not shown.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITab : MonoBehaviour {

    [UnityEngine.SerializeField]
    private UITabHost tabHost;
    [UnityEngine.SerializeField]
    private UIPanel panel;
    [UnityEngine.SerializeField]
    private UITabController tabController;
    public UIPanel Panel
    {
        get
        { return panel; }
    }

    public UITabController TabController
    {
        get { return tabController; }
        set { tabController = value; }
    }
    UIButton uiButton;
    void Awake()
    {
        uiButton = gameObject.GetComponent<UIButton>();
    }

    void OnClick()
    {
        // Clicks are ignored until both the host and the panel are assigned.
        if (tabHost != null && panel != null)
        {
            tabHost.Click(this);
        }
    }

    public void ShowPanel(bool show, bool playAnimation)
    {
        panel.enabled = show;
        tabController.ShowPanel(show, playAnimation);
        // A shown tab's button is disabled, so the selected tab cannot be clicked again.
        uiButton.isEnabled = !show;
    }

    public void RefreshTab()
    {
        tabController.ShowPanel(true);
    }
    public void RefreshTab(bool animate)
    {
        tabController.ShowPanel(true, animate);
    }

}
