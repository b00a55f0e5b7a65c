/*
 * Keeps named UIPanelGroup panels in a dictionary and a stack of the names currently shown. Each
 * shown panel is pushed 5 units further toward negative z, and a shared screen-plane clone is
 * placed half a unit behind the top panel. Awake must run before any other call, since it builds
 * both collections and the clone, whose TweenAlpha drives FadeIn and FadeOut. CloseLastPanel pops
 * the stack and re-shows the panel beneath, hiding the plane once the stack is empty. ClosePanel
 * hides a panel without touching the stack.
 */
using UnityEngine;
using System.Collections.Generic;
using AlvaVo.LegacyMethods;

public class PanelManager : MonoBehaviour
{
    /// <summary>
    /// Z step between stacked panels: the nth shown panel sits at local z = -5n.
    /// </summary>
    const int panelDiff = 5;

    private Dictionary<string,UIPanelGroup> panelGroup;
    /// <summary>
    /// Names of shown panels, top at the end; a name shown twice appears twice.
    /// </summary>
    private List<string> panelSequence;
    public GameObject screenPlane;

    private GameObject screenPlaneClone;
    public GameObject ScreenPlaneClone
    {
        get{return screenPlaneClone;}
        set{screenPlaneClone = value;}
    }

    private TweenAlpha tweenAlpha;
    public TweenAlpha TweenAlpha
    {
        get
        {
            return tweenAlpha;
        }
    }

    public void Awake()
    {
        this.panelGroup = new Dictionary<string,UIPanelGroup>();
        this.panelSequence = new List<string>();

        screenPlaneClone = GameObject.Instantiate(screenPlane);
        screenPlaneClone.name = screenPlane.name;
		// Left disabled so nothing fades until FadeIn or FadeOut; those methods treat enabled as
		// "a fade is running".
		tweenAlpha = screenPlaneClone.GetComponentInChildren<TweenAlpha>();
		tweenAlpha.enabled = false;

        this.ResetPanelManager();

        // Only the clone is kept across scene loads here.
        DontDestroyOnLoad(this.screenPlaneClone);
    }


    public void AddPanel(string name, UIPanelGroup panelGroup)
    {
        // Re-registering a name replaces its group; stack entries holding that name then refer to
        // the new group.
        if(!this.panelGroup.ContainsKey(name))
        {
            this.panelGroup.Add(name, panelGroup);
        }
        else
        {
            this.panelGroup[name] = panelGroup;
        }
    }

    public void ShowPanel(string name)
    {
        // Throws KeyNotFoundException for a name never passed to AddPanel.
        this.panelGroup[name].Show();
        this.panelSequence.Add(name);
        Vector3 pos = this.panelGroup[name].transform.localPosition;
        // E.g. the third panel shown gets Count 3, so local z = -15.
        pos.z = -panelDiff * this.panelSequence.Count;
        this.panelGroup[name].transform.localPosition = pos;

        pos = this.screenPlaneClone.transform.position;
        // The plane takes a z half a unit larger than the panel's world z, so it sits just behind
        // it, e.g. -15 gives -14.5.
        pos.z = this.panelGroup[name].transform.position.z + 0.5f;
        this.screenPlaneClone.transform.position = pos;
        this.screenPlaneClone.SetActive(true);
    }

    public void ClosePanel(string name)
    {
        // Hides only; the name stays in panelSequence, so CloseLastPanel may later hide or re-show
        // it.
        this.panelGroup[name].Hide();
    }

    public void CloseLastPanel()
    {
        if(this.panelSequence.Count > 0)
        {
            this.panelGroup[this.panelSequence[this.panelSequence.Count-1]].Hide();
             this.panelSequence.RemoveAt(this.panelSequence.Count-1);
        }

        // After the pop, the new top is re-shown and the plane moved behind it.
        if(this.panelSequence.Count > 0)
        {
            Vector3 pos = this.panelGroup[this.panelSequence[this.panelSequence.Count-1]].transform.localPosition;
            // The new top takes back its stacked depth, as ShowPanel gives it, e.g. 2 panels left
            // gives local z = -10.
            pos.z = -panelDiff * this.panelSequence.Count;
            this.panelGroup[this.panelSequence[this.panelSequence.Count-1]].transform.localPosition = pos;
            this.panelGroup[this.panelSequence[this.panelSequence.Count-1]].Show();
            pos = this.screenPlaneClone.transform.position;
            pos.z = this.panelGroup[this.panelSequence[this.panelSequence.Count-1]].transform.position.z + 0.5f;
            this.screenPlaneClone.transform.position = pos;
            this.screenPlaneClone.SetActive(true);
        }
        else
        {
            this.screenPlaneClone.SetActive(false);
        }
   }

    public void ResetPanelManager()
    {
        // Does nothing before Awake has made the clone; Awake calls it just after cloning.
        if (this.screenPlaneClone != null)
		{
			if (this.panelSequence != null)
	        {
	            this.panelSequence.Clear();
	        }
			this.screenPlaneClone.transform.position = Vector3.zero;
			this.screenPlaneClone.SetActive(false);
		}
    }

    public void FadeOut(GameObject receiver, string function)
    {
        // A fade already running makes this a no-op, so the new request and its callback are
        // dropped.
        if (tweenAlpha && !tweenAlpha.enabled)
        {
            this.screenPlaneClone.SetActiveRecursivelyLegacy(true);
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
            // When the tween ends, NGUI sends the message named by function to receiver.
            tweenAlpha.eventReceiver = receiver;
            tweenAlpha.callWhenFinished = function;
            // Rewinds the tween so the fade starts from the from value.
            tweenAlpha.Reset();
            tweenAlpha.enabled = true;
        }
    }

    public void FadeIn(GameObject receiver, string function)
    {
        // Shown even when a fade runs: a second load request has just hidden the plane, which
        // would stop that fade for good.
        this.screenPlaneClone.SetActiveRecursivelyLegacy(true);
        if (tweenAlpha && !tweenAlpha.enabled)
        {
            tweenAlpha.from = 0f;
            tweenAlpha.to = 1f;
            tweenAlpha.eventReceiver = receiver;
            tweenAlpha.callWhenFinished = function;
            tweenAlpha.Reset();
            tweenAlpha.enabled = true;
        }
    }

    /// <summary>
    /// Read only by OnGui2; the preset buttons switch it between 1024x768 and 1280x720.
    /// </summary>
    Vector2 size = new Vector2(1280, 720);
    bool showPlane = false;

    public void OnGui2()
    {
        // GUI.Button is evaluated before showPlane, so the full-screen button is drawn on every
        // call.
        if (GUI.Button(new Rect(0, 0, size.x, size.y), string.Empty) && showPlane)
        {
            showPlane = false;
        }
        if (!showPlane)
        {
            if (GUI.Button(new Rect(0, 0, 200, 80), "1024x768"))
            {
                size = new Vector2(1024, 768);
            }
            if (GUI.Button(new Rect(0, 0, 200, 80), "1280x720"))
            {
                size = new Vector2(1280, 720);
            }
        }
   }
}
