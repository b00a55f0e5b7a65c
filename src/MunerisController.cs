/*
 * Acts as the entry point to the ad and engagement service. It registers the callback object and
 * reports named app events that trigger promotions, offer walls, videos and support pages. It also
 * grants currency and shows a confirmation pop-up. Awake sets the static Instance and keeps the
 * object across scene loads, so other code reaches it through that field. Offer walls and reward
 * videos first pass an internet check and an availability check before their event is reported,
 * and a video reward comes back through MunerisCallbacks into onVideoRewardSucceeded. Every pop-up
 * is a Hashtable of attributes on a Definition with id "1".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Muneris;
using Muneris.Takeover;
using Muneris.Purchase;
using Muneris.Catalog;
using Muneris.Appevent;

public class MunerisController : MonoBehaviour {

	/// <summary>
	/// These event names are sent to AppEvents.report, and HasEvent checks availability by the same
	/// names. Each one must match an event configured on the service.
	/// </summary>
	public const string rewardVideo = "video";
	public const string featureAd = "featured";
	public const string customerSupport = "customersupport";
	public const string offerwallEv = "offerwall";
	public const string bannerAd = "adZone";
	public const string moreapps = "moreapps";
	public const string privacypolicy = "privacypolicy";
	public const string adInterst = "interstitial";
	


	public const string KEY_BANNER_URL = "url";
	public const string KEY_BANNER_IMG_URL = "imgUrl";
	
	/// <summary>
	/// Created and registered in Init, so it stays null until Awake has run.
	/// </summary>
	MunerisCallbacks callback = null;
	public MunerisCallbacks Callback
	{
		get
		{
			return callback;
		}
	}

	public static MunerisController Instance;
	
	#region cachedgems
	public void CheckMessages()
	{
		Debug.Log("Check Message");
		// Gems stored in PlayerPrefs under "cachedGems" are granted once, and the key is reset to
		// 0 at the end. For example, a stored 5 grants 5 gems, shows one pop-up and leaves 0, so
		// the next call does nothing.
		int gem = PlayerPrefs.GetInt("cachedGems", 0);
		if (gem > 0)
		{
			Localization loc = Localization.instance;
			Hashtable para = new Hashtable ();
		    para.Add("Title", loc.Get ("txt_IAPSuccessTitle"));
			
			// A negative amount adds gems. onVideoRewardSucceeded and onPurchaseSucceeded use the
			// same sign convention.
			Manager.UpgradeManager.Purchase(BuyUnit.Gems, -gem);
		    string text = string.Format(loc.Get ("txt_ReceivedGems"), gem);
			
			// Any extra text in MunerisCallbackHandler.cachedMsg is added on its own line below
			// the received-gems text.
			if(MunerisCallbackHandler.cachedMsg != string.Empty)
			{
				text = text + "\n" + MunerisCallbackHandler.cachedMsg;
			}
			
		    para.Add("Message", text);
		    para.Add("PopupIcon", "icon_caution");
		    para.Add("OKButtonLabel", " ");
		    para.Add("CancelButtonVisible", "False");
			para.Add("CloseButtonVisible", "false");
		    string popupId = 1.ToString();
		    Definition definition = new Definition(popupId);
		    definition.AttributeMap = para;
		    Manager.PopupManager.ShowPopup(null, definition);
			
			PlayerPrefs.SetInt("cachedGems", 0);
		}
	}
	
	/// <summary>
	/// Follows the same sign convention as the grant paths. gemNum is passed as given and coinNum
	/// is negated, so gemNum 10 with coinNum 100 calls Purchase(Gems, 10) and then Purchase(Coins,
	/// -100).
	/// </summary>
	public void TransferGemToCoin(int gemNum, int coinNum)
	{
		Manager.UpgradeManager.Purchase(BuyUnit.Gems, gemNum);
		Manager.UpgradeManager.Purchase(BuyUnit.Coins, -coinNum);
	}
	#endregion
	
	#region NoInternetPop
	public void ShowNoInternetAccessError()
	{
		Debug.Log("Muneris5>>>>>> MunerisController: ShowNoInternetAccessError()");
		Localization loc = Localization.instance;
    	Hashtable para = new Hashtable();
    	para.Add("PopupIcon", "icon_caution");
    	para.Add("Title", loc.Get("txt_Warning"));
    	para.Add("Message", loc.Get("txt_NoInternetAccessError"));
    	para.Add("OKButtonLabel", loc.Get(" "));
    	para.Add("CancelButtonVisible", "False");
		para.Add("CloseButtonVisible", "false");
    	string popupId = ((int)PopupType.Massage).ToString();
    	Definition definition = new Definition(popupId);
    	definition.AttributeMap = para;
    	Manager.PopupManager.ShowPopup(null, definition);
	}
	
	public bool IsInternetReachable()
	{
		// Any reachability other than NotReachable counts as online, whether carrier data or local
		// network. This does not show that the service itself can be reached.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	#endregion
	
	#region MunerisInit
	public void Init()
	{
		try
		{
			Debug.Log("Muneris5>>>> Setup Muneris");
			callback = new MunerisCallbacks();
 			// Registers the callback object with the SDK so its takeover and virtual-item methods
 			// get invoked. Any exception during setup is only logged, and the game keeps running.
 			Callbacks.add (callback );
		
			Debug.Log("Muneris5>>>> Finish setup muneris");		
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
		}
	}
	
	
	#endregion
	
   void Awake()
    {
		// Instance is assigned before Init runs, so it can be used as soon as Awake returns.
		Instance = this;
        DontDestroyOnLoad(this);
        Init();
    }
	
	
    #region AppEvent/analytics
    public void Report(string eventName)
    {
		Debug.Log("MunerisController.Report - " + eventName);
		AppEvents.report(eventName).execute();
    }

    public void Report(string eventName, Dictionary<string, string> @params)
    {
        AppEvents.report(eventName).setParameters(@params).execute();
	}
	#endregion
	#region PPA
	public void LogPPA(String actionName)
	{
		Debug.Log("Muneris5>>>> ||| PPA: " + actionName);
		AppEvents.report(actionName).execute();
	}
	#endregion
	#region UI
	//When button in game clicked
	public void ShowCustomerSupport()
	{
		Debug.Log("Muneris5>>>> MunerisController: ShowCustomerSupport()");
		AppEvents.report(customerSupport).execute();
	}

	public void ShowPrivacyPolicy()
	{
		Debug.Log("Muneris5>>>>>> MunerisController: ShowPrivacyPolicy");
		AppEvents.report(privacypolicy).execute();
	}

	public void ShowMoreApps()
	{
		Debug.Log("Muneris5>>>>>> MunerisController: ShowMoreApps");
		AppEvents.report(moreapps).execute();
	}
	
	#endregion

	#region Ads

	public void LoadFeaturedAds()
	{
	    Debug.Log("Muneris5>>>>>> MunerisController: LoadFeaturedAds()");
		AppEvents.report(featureAd).execute();
	}

	public void LoadInterstitialAd()
	{
		Debug.Log(">>>>>> MunerisController: LoadInterstitialAd");
		
		if (HasEvent(adInterst))
			AppEvents.report(adInterst).execute();
	}

	#endregion

	#region Offerwall Ad

	private bool HasEvent(string eventname)
	{
		Debug.Log("Muneris5>>>>>> MunerisController: HasEventName: " + eventname);
		
		// isPrecise tells whether the service reports an exact count, and without one the event is
		// assumed to be available. Examples: precise with count 0 gives false, precise with count
		// 2 gives true, and not precise gives true whatever the count.
		TakeoverAvailability availability = Takeovers.checkAvailability(eventname);
		bool isPrecise = availability.isPrecise();

		bool isAvailable = !isPrecise || 
						   (isPrecise && availability.getAvailableCount() > 0);

		string yesOrNo = isAvailable ? "Yes" : "No";

		Debug.Log("Muneris5>>>>>> MunerisController: EventName:" + eventname +
				 " - IsAvailable(): " + yesOrNo );

		return isAvailable;
	}

    public bool HasOfferwall()
    {
		Debug.Log("Muneris5>>>>>> MunerisController: HasOfferwall");
		return HasEvent(offerwallEv);
    }

	public void ShowOfferwall()
	{
		Debug.Log("Muneris5>>>>>> MunerisController: ShowOfferwall");

		// With no connection, the player sees the warning pop-up. With a connection but no offer
		// wall available, nothing happens and no message is shown.
		if (IsInternetReachable()){
			if(HasOfferwall())
	    	{
				AppEvents.report(offerwallEv).execute();
	    	}
		}
		else
		{
			ShowNoInternetAccessError();
		}
	}

	#endregion

	#region Reward Videos

	public bool HasRewardVideo()
	{
		Debug.Log("Muneris5>>>>>> MunerisController: HasRewardVideo");
		return HasEvent(rewardVideo); 
	}
	
	public void LoadRewardVideo()
	{
	    Debug.Log("Muneris5>>>>>> MunerisController: LoadRewardVideo()");
		if (IsInternetReachable())
		{
			if (HasRewardVideo())
			{
				// Reporting the event is what asks the service to play the video. The reward
				// arrives later through the virtual-item callbacks, not as a return value here.
				AppEvents.report(rewardVideo).execute();
			}
		}
		else
		{
			ShowNoInternetAccessError();
		}
	}
	
	public void onVideoRewardSucceeded(string itemName, int quantity)
	{
		Debug.Log("Muneris5>>>> onVideoRewardSucceeded: " + itemName);
		
		// Enum.Parse throws if itemName is not a BuyUnit member name, and this happens before any
		// currency is granted or reported.
		BuyUnit unit = (BuyUnit) Enum.Parse(typeof(BuyUnit), itemName);
		Manager.UpgradeManager.Purchase(unit, -quantity);
        
		// The selected profile's stage level, hero key and hero level go into the parameters of
		// the "[Reward] Video" analytics event.
		int currentStage = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, 
																Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		
		// Report PPA
		Dictionary<string,string> reportParams = new Dictionary<string,string>();

		reportParams.Add("ItemName", itemName);
		reportParams.Add("Stage", currentStage.ToString());
		reportParams.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		reportParams.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel.ToString());


		AppEvents.report("[Reward] Video").setParameters(reportParams).execute();  
		
		// Popup
		Localization loc = Localization.instance;
		Hashtable para = new Hashtable ();
		para.Add("Title", loc.Get ("txt_IAPSuccessTitle"));
	 	// txt_ReceivedGems is used as a format string, with the quantity filling its {0}.
	 	para.Add("Message", (string.Format(loc.Get ("txt_ReceivedGems"), quantity)));
		para.Add("OKButtonLabel", " ");
    	para.Add("CancelButtonVisible", "False");
		para.Add("CloseButtonVisible", "false");
		para.Add("PopupIcon", "icon_caution");
    	string popupId = ((int)PopupType.Massage).ToString();
    	Definition definition = new Definition(popupId);
    	definition.AttributeMap = para;
    	Manager.PopupManager.ShowPopup(null, definition);		
	}
	#endregion
	#region NonConsumables
	//For non-consumables only
	public void PurchasePackage(string package_name)
	{
		Debug.Log("Disable inapp purchases. It works on Unity editor");
	}
	
	public void PurchaseRestore()
	{
		Debug.Log("Disable inapp purchases.");
	}

	
	public void onPurchaseSucceeded(string productID, int quantity)
	{
		Debug.Log("Disable inapp purchases.onPurchaseSucceeded");
		// Grants the purchased quantity as gems, using the negated amount as the other grant paths
		// do.
		Manager.UpgradeManager.Purchase(BuyUnit.Gems, -quantity);
	}
	
	public void onPurchaseFailed(String itemName, String failReason)
	{
		Debug.Log("Disable inapp purchases.onPurchaseFailed");
		
	}
	
	public void onPurchaseCancel(String itemName)
	{
		Debug.Log("Disable inapp purchases.onPurchaseCancel");
	}
	#endregion
}
