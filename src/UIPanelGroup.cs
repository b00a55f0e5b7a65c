/*
 * Groups the NGUI panels and colliders under one object so they can be shown, hidden or made
 * non-interactive together. The group registers itself with PanelManager under its object name.
 * Show and Hide switch both panels and colliders, while EnablePanel and DisablePanel switch only
 * the colliders.
 */
using UnityEngine;

public class UIPanelGroup : MonoBehaviour
{
    private bool visible = false;
    public bool Visible
    {
        get { return visible; }
    }
    
    /// <summary>
    /// Filled once in Awake. EnablePanel and DisablePanel act only on these colliders, while
    /// VisiblePanel looks up the children again on each call.
    /// </summary>
    private Collider[] mColliders;
    
    public void Awake()
    {
        Manager.PanelManager.AddPanel(name, this);
        
        mColliders = GetComponentsInChildren<Collider>();
    }
    
    public void EnablePanel()
    {
        foreach (Collider col in mColliders)
        {
            col.enabled = true;
        }
    }
    
    public void DisablePanel()
    {
        foreach (Collider col in mColliders)
        {
            Debug.Log(NGUITools.GetHierarchy(col.gameObject));
            col.enabled = false;
        } 
    }
    
    public void Hide()
    {
        visible = false;
        VisiblePanel();
    }
    
    public void Show()
    {   
        visible = true;
        VisiblePanel();
    }
    
    private void VisiblePanel()
    {
        // GetComponentsInChildren without the include-inactive flag skips inactive children, so
        // their panels and colliders keep their current state.
        UIPanel[] panels = GetComponentsInChildren<UIPanel>();
        foreach (UIPanel panel in panels)
        {
            panel.enabled = visible;
        }
            
        Collider[] cols = GetComponentsInChildren<Collider>();
        foreach (Collider col in cols)
        {
            col.enabled = visible;
        }      
    }
}
