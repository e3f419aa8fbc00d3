// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): an ad service, not rebuilt, and no network.
// An ad loads at once when its ad unit id is set and fails when it is empty; what would be shown is printed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize ();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () { return new AdRequest (); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class Ad
	{
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		protected string adUnitId;
		protected bool loaded;

		public void LoadAd (AdRequest request)
		{
			loaded = !string.IsNullOrEmpty (adUnitId);
			if (loaded)
				AdLoaded?.Invoke (this, EventArgs.Empty);
			else
				AdFailedToLoad?.Invoke (this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
		}

		protected void Opened ()
		{
			AdOpened?.Invoke (this, EventArgs.Empty);
		}
	}

	public class BannerView : Ad
	{
		AdPosition position;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.position = position;
		}

		public void Show () { Banner ("shown at " + position); }
		public void Hide () { Banner ("hidden"); }

		void Banner (string what)
		{
			if (loaded)
				Debug.Log ("[ad] banner " + adUnitId + " " + what);
		}
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd (string adUnitId) { this.adUnitId = adUnitId; }
		public bool IsLoaded () { return loaded; }
		public void Destroy () { loaded = false; }

		public void Show ()
		{
			if (!loaded)
				return;
			Debug.Log ("[ad] interstitial " + adUnitId);
			Opened ();
		}
	}
}
