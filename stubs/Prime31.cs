// Stand-ins for the Prime31 plug-ins: AdMob (ad service) and Etcetera (device notifications). They
// answer on a later frame through their events, as the plug-ins do. Whether AdMob has an ad to
// give is a static setting (hasAd) that a test may change.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum AdMobAndroidAd { Banner }
	public enum AdMobAdPlacement { BottomCenter }

	public static class AdMob
	{
		public static bool hasAd = true;
		public static int interstitialsShown;
		public static bool bannerCreated;
		public static bool bannerLoaded;
		public static bool bannerHidden;
		internal static bool interstitialReady;

		public static event Action receivedAdEvent;
		public static event Action interstitialReceivedAdEvent;
		public static event Action<string> interstitialFailedToReceiveAdEvent;

		public static bool bannerVisible
		{
			get { return bannerCreated && bannerLoaded && !bannerHidden; }
		}

		public static bool isInterstitialReady()
		{
			return interstitialReady;
		}

		public static void displayInterstitial()
		{
			if (!interstitialReady)
				return;
			interstitialReady = false;
			interstitialsShown++;
			Console.WriteLine("[admob] interstitial shown");
		}

		internal static void RequestInterstitial()
		{
			Engine.Later(delegate
			{
				interstitialReady = hasAd;
				if (hasAd && interstitialReceivedAdEvent != null)
					interstitialReceivedAdEvent();
				if (!hasAd && interstitialFailedToReceiveAdEvent != null)
					interstitialFailedToReceiveAdEvent("No fill");
			});
		}

		internal static void CreateBanner()
		{
			bannerCreated = true;
			Engine.Later(delegate
			{
				if (!hasAd)
					return;
				bannerLoaded = true;
				if (receivedAdEvent != null)
					receivedAdEvent();
			});
		}

		internal static void Reset()
		{
			hasAd = true;
			interstitialsShown = 0;
			bannerCreated = bannerLoaded = bannerHidden = interstitialReady = false;
			receivedAdEvent = null;
			interstitialReceivedAdEvent = null;
			interstitialFailedToReceiveAdEvent = null;
		}
	}

	public static class AdMobAndroid
	{
		public static bool isInitialized
		{
			get { return true; }
		}

		public static void requestInterstitial(string interstitialUnitId)
		{
			// The unit ID is ignored; whether an ad arrives depends only on AdMob.hasAd, answered
			// on the next Engine frame.
			AdMob.RequestInterstitial();
		}

		public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
		{
			// The unit ID, type and placement are ignored; the banner loads on the next frame only
			// if hasAd is set.
			AdMob.CreateBanner();
		}

		public static void hideBanner(bool shouldHide)
		{
			AdMob.bannerHidden = shouldHide;
		}
	}

	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
		public bool sound;
		public bool vibrate;
		public string smallIcon;
		public string largeIcon;
		public int requestCode;
		internal int id;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	/// <summary>Device notifications: keeps the scheduled ones, so they can be read.</summary>
	public static class EtceteraAndroid
	{
		public static List<AndroidNotificationConfiguration> scheduled = new List<AndroidNotificationConfiguration>();
		static int nextId = 1;

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			// Nothing reaches the device: the notification is only kept in scheduled and printed,
			// and the returned ID counts up from 1.
			config.id = nextId++;
			scheduled.Add(config);
			Console.WriteLine("[notification] in " + config.secondsFromNow + " s: " + config.title + " - " + config.subtitle);
			return config.id;
		}

		public static void cancelNotification(int notificationId)
		{
			scheduled.RemoveAll(n => n.id == notificationId);
		}
	}
}
