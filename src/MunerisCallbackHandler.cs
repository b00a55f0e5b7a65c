/*
 * Keeps one persistent object that receives the ad service's takeover and banner callbacks, logs
 * each one, and places banner ads on screen. Game code calls the static ShowBanner to record
 * whether banners are wanted. When a banner finishes loading, onLoadBannerAd makes it the static
 * adView and shows it only if that flag is set. Because the flag and the view are both static, the
 * order of ShowBanner and the load callback does not matter: whichever comes second shows the
 * banner at (0, 50).
 */
using UnityEngine;
using Muneris.Takeover;
using Muneris.Bannerad;
using Muneris;

/// <summary>
/// This class listens to take over callbacks, and also banner callbacks.
/// Be sure to attach this object to the camera or some persistent game object,
/// so that we can always broadcast the events.
/// </summary>
public class MunerisCallbackHandler : MonoBehaviour, ITakeoverCallback, IBannerAdCallback
{
	public static int cachedGems = 0;
	public static string cachedMsg = string.Empty;
	/// <summary>
	/// Holds the most recently loaded banner view. Each new load replaces it and removes the
	/// previous one first.
	/// </summary>
	private static BannerAdView adView = null;
	private static bool showingBanner = false;
	
    void Awake()
    {
        // do not destroy it
        Debug.Log("Start Muneris Call back handler");
        // Keeps this object alive across scene loads, so the SDK's callbacks still have a receiver
        // after a level change.
        DontDestroyOnLoad(this);
        Callbacks.add(this);

        Application.targetFrameRate = 60;
    }

    /// this method is used to enable/diaable banner
    public static void ShowBanner(bool shouldShow)
    {
		// Passing false only records the flag; a banner already on screen is left as it is. The
		// flag is read again whenever a new banner loads.
		showingBanner = shouldShow;
        if (adView != null && shouldShow)
        {
            adView.setPosition(0, 50);
            adView.show();
        }
    }

    public void onStartTakeoverRequest(Muneris.Takeover.TakeoverEvent takeoverEvent)
    {
        Debug.Log("Muneris: OnTakeoverRequestStart");

     
    }

    public void onLoadTakeover(Muneris.Takeover.TakeoverEvent takeoverEvent, Muneris.Takeover.TakeoverResponse takeoverResponse)
    {
        Debug.Log("Muneris: OnTakeoverLoaded");

    }

    public void onDismissTakeover(Muneris.Takeover.TakeoverEvent takeoverEvent)
    {
        Debug.Log("Muneris: OnTakeoverDismiss");
    }

    public void onFailTakeover(Muneris.Takeover.TakeoverEvent takeoverEvent, Muneris.MunerisException exception)
    {
        Debug.Log("Muneris: OnTakeoverFail: " + exception.Message);
    }

    public void onEndTakeoverRequest(Muneris.Takeover.TakeoverEvent takeoverEvent) 
    {
        Debug.Log("Muneris: OnTakeoveRequestEnd");

    }

    #region BannerAdCallback

    public void onInitBannerAd(Muneris.Bannerad.BannerAdEvent bannerAdEvent)
    {
        Debug.Log("Muneris: OnBannerAdInit");
    }

    public void onLoadBannerAd(Muneris.Bannerad.BannerAdEvent bannerAdEvent, Muneris.Bannerad.BannerAdResponse bannerAdResponse)
    {
        Debug.Log("Muneris: OnBannerAdLoad");


        // The old view is removed before the reference is overwritten, so only one banner view is
        // ever held.
        if (adView != null)
        {
            adView.remove();
        }

        adView = bannerAdResponse.getBannerAdView();

		if (showingBanner)
		{
	        adView.setPosition(
		           0, 
		           50);
	        adView.show();
		}
    }

    public void onDismissBannerAd(Muneris.Bannerad.BannerAdEvent bannerAdEvent)
    {
        Debug.Log("Muneris: OnBannerAdDismiss");

    }

    public void onFailBannerAd(Muneris.Bannerad.BannerAdEvent bannerAdEvent, Muneris.MunerisException e)
    {
        Debug.Log("Muneris: OnBannerAdFail");
    }

    #endregion
}
