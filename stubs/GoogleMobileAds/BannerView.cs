// GoogleMobileAds stand-in: the ad service is not rebuilt; the banner loads no ad and prints
// when it is shown or hidden.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) { }
		public void Show() { Engine.Print("[ad] banner shown"); }
		public void Hide() { Engine.Print("[ad] banner hidden"); }
	}
}
