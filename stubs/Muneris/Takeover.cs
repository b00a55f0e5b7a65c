// Stand-in for the Muneris SDK's takeovers (offer walls, videos, promotions) and banner ads.
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.Takeover
{
	public interface ITakeoverCallback : ICallback
	{
		void onStartTakeoverRequest(TakeoverEvent takeoverEvent);
		void onLoadTakeover(TakeoverEvent takeoverEvent, TakeoverResponse takeoverResponse);
		void onDismissTakeover(TakeoverEvent takeoverEvent);
		void onFailTakeover(TakeoverEvent takeoverEvent, MunerisException exception);
		void onEndTakeoverRequest(TakeoverEvent takeoverEvent);
	}

	public class TakeoverEvent
	{
		private string eventName;

		public TakeoverEvent(string eventName)
		{
			this.eventName = eventName;
		}

		public string getEvent()
		{
			return eventName;
		}

		public void useRootViewOrActivity()
		{
		}
	}

	public class TakeoverResponse
	{
		public void showBuiltInView()
		{
		}
	}

	public class TakeoverAvailability
	{
		private int count;

		public TakeoverAvailability(int count)
		{
			this.count = count;
		}

		// The stand-in always knows its count exactly.
		public bool isPrecise()
		{
			return true;
		}

		public int getAvailableCount()
		{
			return count;
		}
	}

	public static class Takeovers
	{
		// Host side: how many takeovers of each event the service has; none unless set.
		public static Dictionary<string, int> Available = new Dictionary<string, int>();

		public static TakeoverAvailability checkAvailability(string eventName)
		{
			int count;
			Available.TryGetValue(eventName, out count);
			return new TakeoverAvailability(count);
		}
	}
}

namespace Muneris.Bannerad
{
	public interface IBannerAdCallback : ICallback
	{
		void onInitBannerAd(BannerAdEvent bannerAdEvent);
		void onLoadBannerAd(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void onDismissBannerAd(BannerAdEvent bannerAdEvent);
		void onFailBannerAd(BannerAdEvent bannerAdEvent, MunerisException e);
	}

	public class BannerAdEvent
	{
	}

	public class BannerAdResponse
	{
		private BannerAdView view;

		public BannerAdResponse(BannerAdView view)
		{
			this.view = view;
		}

		public BannerAdView getBannerAdView()
		{
			return view;
		}
	}

	// Keeps whether it is shown and its y position; nothing is drawn.
	public class BannerAdView
	{
		public int y;
		public bool shown;

		public void setPosition(int x, int y)
		{
			this.y = y;
		}

		public void show()
		{
			shown = true;
		}

		public void remove()
		{
			shown = false;
		}
	}
}
