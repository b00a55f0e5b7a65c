/*
 * Keeps a stack of open pop-up dialogs under the scene's PopupRoot object. Prefabs come from the
 * root's preload list plus any added through AddPopController, keyed by popup type. Each shown
 * popup gets a ticket whose last two digits are its depth in the stack. The ticket orders the
 * popup in popupListSequence and finds it in popupSequence, so the two collections must change
 * together. isPopping is set when a popup starts showing and is cleared only by
 * OnPopupShowFinished or OnPopupHideFinished; while it is set, the type-based ShowPopup refuses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupManager : MonoBehaviour {
	public const string KEY_POPUP_TYPE = "PopupType";
	public const string POPUP_RESOURCE_PATH = "Popup/";
	public const string POPUP_ROOT_NAME = "PopupRoot";

	/// <summary>
	/// Prefabs added by AddPopController wait here until the PopupPrefabs getter merges them.
	/// </summary>
	private Dictionary<int, PopupController> extraPopupPrefabs;
	private Dictionary<int, PopupController> popupPrefabs;
	
	/// <summary>
	/// Open popups by ticket; popupListSequence holds the same tickets in show order, and its last
	/// entry is the top popup.
	/// </summary>
	private Dictionary<int, PopupController> popupSequence;
	private List<int> popupListSequence;

	private GameObject popupRoot;
	private PopupRoot popupMono;

	private bool isPopping;
	
	/// <summary>
	/// Merges pending extra prefabs on every read and then empties the pending set. A type already
	/// present keeps its prefab, so a preloaded popup wins over a later registration of the same
	/// type.
	/// </summary>
	private Dictionary<int, PopupController> PopupPrefabs {
		get {
			if(popupPrefabs == null) {
				popupPrefabs = new Dictionary<int, PopupController>();
			}
			if(extraPopupPrefabs != null && extraPopupPrefabs.Count > 0) {
				foreach(KeyValuePair<int, PopupController> item in extraPopupPrefabs) {
					if(popupPrefabs.ContainsKey(item.Key) == false) {
						popupPrefabs.Add(item.Key, item.Value);
					}
				}
				extraPopupPrefabs.Clear();
			}
			return popupPrefabs;
		} set {
			popupPrefabs = value;
		}
	}

	// ============= PUBLIC MEMBERS ========== //

	public bool IsShowing
	{
		get { return popupListSequence.Count > 0; }
	}

	public int NumOfPopupOnTop() {
		return popupSequence.Count;
	}

	// Use this for initialization
	public void Awake(){
		extraPopupPrefabs = new Dictionary<int, PopupController>();
		popupPrefabs = new Dictionary<int, PopupController>();
		
		popupSequence = new Dictionary<int, PopupController>();
		popupListSequence = new List<int>();

		// Preload all the popup
		// NOTE: Right now we preload all the popup. 
		// Do not forget to change this when we have too many popup.

		// Find the popup root.
		popupRoot = GameObject.Find(POPUP_ROOT_NAME);
		// Without a PopupRoot the component disables itself, and every method that checks enabled
		// then does nothing.
		if(popupRoot == null){
			this.enabled = false;
			return;
		}else{
			this.enabled = true;
			popupMono = popupRoot.GetComponent<PopupRoot>();
			foreach(PopupController popUp in popupMono.preloadPopupList){
				// Each preloaded popup type must be unique, since Dictionary.Add throws on a
				// repeated key.
				popupPrefabs.Add((int)popUp.GetPopupType(), popUp);
			}
		}
	}

	public void OnLevelWasLoaded (int level)
	{
		// Popups of the previous scene belonged to its root, so both stacks are emptied and the
		// prefab table is rebuilt from the new root. Pending extras are kept and merged on the
		// next lookup.
		popupRoot = GameObject.Find(POPUP_ROOT_NAME);
		
		if(popupRoot == null){
			this.enabled = false;
			return;
		}else{
			this.enabled = true;
			popupMono = popupRoot.GetComponent<PopupRoot>();
			try{
				popupSequence.Clear();
			}catch(Exception ex){
				Debug.Log("Exception on clear popupSequence "+ex.Message);
			}
			try{
				popupListSequence.Clear();
			}catch(Exception ex){
				Debug.Log("Exception on clear popupSequence "+ex.Message);
			}
			if(popupPrefabs != null)
				popupPrefabs.Clear();
			else
				popupPrefabs = new Dictionary<int, PopupController>();
			
			foreach(PopupController popUp in popupMono.preloadPopupList){
				popupPrefabs.Add((int)popUp.GetPopupType(), popUp);
			}
		}
		// Reached only when a root was found; a scene without one leaves isPopping unchanged.
		isPopping = false;
	}
	
	public void AddPopController(PopupController pc){
		if(extraPopupPrefabs == null) {
			extraPopupPrefabs = new Dictionary<int, PopupController>();
		}
		if(extraPopupPrefabs.ContainsKey((int)pc.GetPopupType()) == false) {
			extraPopupPrefabs.Add((int)pc.GetPopupType(), pc);
		}
		Debug.Log(this.name + " - AddPopController");
	}

	/// <summary>
	/// Takes the popup type from the definition's Key parsed as an integer, so a non-numeric key
	/// makes Int32.Parse throw. Unlike the other overload, this one does not wait for isPopping to
	/// clear. Returns null when disabled or when no prefab is registered for the type.
	/// </summary>
	public PopupController ShowPopup(PopupController.PopupHandler pReceiver, Definition pDef){
		Debug.Log("Show Popup!!! " + this.enabled + " " + isPopping);
		if(!this.enabled){
			return null;
		}
		
		PopupType popType = (PopupType)Enum.ToObject(typeof(PopupType), Int32.Parse(pDef.Key));
		
		int newTicket = GetNewTicket(popType);
		
		if(PopupPrefabs.ContainsKey((int)popType)){
			isPopping = true;
			Debug.Log("isPopping =  true");
			PopupController newPopup = Instantiate(PopupPrefabs[(int)popType]);
			newPopup.transform.parent = popupRoot.transform;
			
			// Setup pop up controller
			newPopup.SetupPopUp(pReceiver, pDef);
			newPopup.showTicket = newTicket;
			// Get the z position of the new popup
			newPopup.transform.localPosition = new Vector3(0, 0, 0 - GetLastPopupZ() * 10);

			newPopup.Show();
			
			popupSequence.Add(newTicket, newPopup);
			popupListSequence.Add(newTicket);
			return newPopup;
		}
		
		return null;
	}

	/// <summary>
	/// Same steps as the overload above, but returns null while another popup is still animating in
	/// or out.
	/// </summary>
	public PopupController ShowPopup(PopupType pType, PopupController.PopupHandler receiver, Configuration config, Definition def){
		if(!this.enabled || isPopping){
			return null;
		}
		
		int newTicket = GetNewTicket(pType);
		
		if(PopupPrefabs.ContainsKey((int)pType)){
			isPopping = true;
			Debug.Log("isPopping = true");
			PopupController newPopup = Instantiate(PopupPrefabs[(int)pType]);
			newPopup.transform.parent = popupRoot.transform;
			
			// Setup pop up controller
			newPopup.SetupPopUp(receiver, config, def);
			newPopup.showTicket = newTicket;
			// Get the z position of the new popup
			newPopup.transform.localPosition = new Vector3(0, 0, 0 - GetLastPopupZ() * 10);
			
			newPopup.Show();
			
			popupSequence.Add(newTicket, newPopup);
			popupListSequence.Add(newTicket);
			return newPopup;
		}
		
		return null;
	}

	/// <summary>
	/// Type times 100 plus the next depth. With an empty stack, type 3 gets ticket 300; a type 5
	/// popup opened over it gets 5*100 + (300 % 100 + 1) = 501.
	/// </summary>
	public int GetNewTicket(PopupType pType){
		return (int)(pType) * 100 + GetLastPopupZ();
	}
	
	public int GetLastPopupZ(){
		// An empty stack starts at depth 0; otherwise the new depth is one above the top ticket's
		// depth.
		if(popupListSequence.Count < 1){
			return 0;
		}else{
			int ticket = popupListSequence[popupListSequence.Count - 1];
			return ((ticket % 100) + 1);		
		}

	}

	public void HidePopup(int ticket){
		if(!this.enabled){
			return;
		}
		if(popupSequence.ContainsKey(ticket)){
			PopupController targetPopup = popupSequence[ticket];
			targetPopup.Hide();
			popupSequence.Remove(ticket);
			for(int i = 0; i < popupListSequence.Count; i++){
				if(popupListSequence[i] == ticket){
					popupListSequence.Remove(popupListSequence[i]);
				}
			}
		}
	}

	public PopupController GetPopupByTicket(int ticket){
		if(popupSequence.ContainsKey(ticket)){
			return popupSequence[ticket];
		}else{
			return null;
		}
	}

	public bool HideLastPopup(){
		if(!this.enabled){
			return false;
		}
		
		if(popupSequence.Count < 1 || popupListSequence.Count < 1){
			return false;
		}
		
		int ticket = popupListSequence[popupListSequence.Count - 1];
		if(popupSequence.ContainsKey(ticket)){
			HidePopup(ticket);
			return true;
		}
		
		return false;
	}
	

	public PopupController GetPopupByType(PopupType pType){
		if(!this.enabled){
			return null;
		}
		
		if(popupSequence.Count < 1 || popupListSequence.Count < 1){
			return null;
		}
		
		// If several popups of one type are open, whichever the dictionary yields first is
		// returned.
		foreach(PopupController pc in popupSequence.Values){
			if(pc.GetPopupType() == pType){
				return pc;
			}
		}
		
		return null;
	}

	public bool ForceHidePopup(PopupType pType){
		PopupController pc = GetPopupByType(pType);
		if(pc == null){
			return false;
		}else{
			HidePopup(pc.showTicket);
			return true;
		}
	}

	/// <summary>
	/// Clearing isPopping here lets the type-based ShowPopup accept the next request.
	/// </summary>
	public void OnPopupShowFinished(PopupController sender){
		isPopping = false;
		sender.FinishShow();
	}
	
	public void OnPopupHideFinished(PopupController sender){
		isPopping = false;
		sender.FinishHide();
	}
}
