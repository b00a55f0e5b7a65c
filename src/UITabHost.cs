/*
 * The group of tabs of a screen. A click on a tab shows that tab's panel and hides the others'
 * through UITab.ShowPanel; the tab shown before plays its release, the clicked one its press. The
 * first tab is shown once the tabs have built their entries, one frame after start.
 */
using UnityEngine;
using System.Collections;

public class UITabHost : MonoBehaviour {
    [SerializeField]
    private UITab[] tabs;

    private UITab currentTab;

    public UITab CurrentTab {
        get { return currentTab; }
    }

    IEnumerator Start() {
        yield return null;
        if (currentTab == null && tabs.Length > 0) {
            Click(tabs[0]);
        }
    }

    public void Click(UITab tab) {
        foreach (UITab other in tabs) {
            if (other != tab) {
                other.ShowPanel(false, other == currentTab);
            }
        }
        currentTab = tab;
        tab.ShowPanel(true, true);
    }

    public void RefreshCurrentTab() {
        if (currentTab != null) {
            currentTab.RefreshTab();
        }
    }
}
