// Stand-in for the Supersonic (ironSource) interstitial ad plug-in. It answers on a later frame
// through SupersonicEvents, as the plug-in does; whether it has an ad to give is the static
// setting hasAd, which a test may change. A shown ad is closed on the frame after.
using System;
using UnityEngine;

public class SupersonicError
{
	public int code;
	public string description;

	public SupersonicError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public override string ToString()
	{
		return code + ": " + description;
	}
}

public static class SupersonicEvents
{
	public static event Action onInterstitialInitSuccessEvent;
	public static event Action<SupersonicError> onInterstitialInitFailedEvent;
	public static event Action onInterstitialReadyEvent;
	public static event Action<SupersonicError> onInterstitialLoadFailedEvent;
	public static event Action onInterstitialShowSuccessEvent;
	public static event Action<SupersonicError> onInterstitialShowFailedEvent;
#pragma warning disable CS0414 // the stand-in has no clicks to report
	public static event Action onInterstitialClickEvent;
#pragma warning restore CS0414
	public static event Action onInterstitialOpenEvent;
	public static event Action onInterstitialCloseEvent;

	internal static void Raise(Action e)
	{
		if (e != null)
			e();
	}

	internal static void Raise(Action<SupersonicError> e, SupersonicError error)
	{
		if (e != null)
			e(error);
	}

	internal static void InitDone(bool success)
	{
		if (success)
			Raise(onInterstitialInitSuccessEvent);
		else
			Raise(onInterstitialInitFailedEvent, new SupersonicError(508, "Init failed"));
	}

	internal static void LoadDone(bool success)
	{
		if (success)
			Raise(onInterstitialReadyEvent);
		else
			Raise(onInterstitialLoadFailedEvent, new SupersonicError(509, "No fill"));
	}

	internal static void Shown(bool success)
	{
		if (!success)
		{
			Raise(onInterstitialShowFailedEvent, new SupersonicError(509, "No ad to show"));
			return;
		}
		Raise(onInterstitialOpenEvent);
		Raise(onInterstitialShowSuccessEvent);
	}

	internal static void Closed()
	{
		Raise(onInterstitialCloseEvent);
	}

	internal static void Reset()
	{
		onInterstitialInitSuccessEvent = null;
		onInterstitialInitFailedEvent = null;
		onInterstitialReadyEvent = null;
		onInterstitialLoadFailedEvent = null;
		onInterstitialShowSuccessEvent = null;
		onInterstitialShowFailedEvent = null;
		onInterstitialClickEvent = null;
		onInterstitialOpenEvent = null;
		onInterstitialCloseEvent = null;
	}
}

public class Supersonic
{
	public static bool hasAd = true;
	public static bool initSucceeds = true;
	public static int interstitialsShown;
	public static Supersonic Agent { get; private set; } = new Supersonic();

	bool ready;

	public void start()
	{
	}

	public void initInterstitial(string appKey, string userId)
	{
		// appKey and userId are ignored; success depends only on initSucceeds and is reported on
		// the next frame.
		Engine.Later(() => SupersonicEvents.InitDone(initSucceeds));
	}

	public void loadInterstitial()
	{
		Engine.Later(delegate
		{
			ready = hasAd;
			SupersonicEvents.LoadDone(hasAd);
		});
	}

	public void showInterstitial()
	{
		bool shown = ready;
		ready = false;
		if (shown)
		{
			interstitialsShown++;
			Console.WriteLine("[ironsource] interstitial shown");
			Engine.Later(() => Engine.Later(SupersonicEvents.Closed));
		}
		Engine.Later(() => SupersonicEvents.Shown(shown));
	}

	public void onPause()
	{
	}

	public void onResume()
	{
	}

	internal static void Reset()
	{
		hasAd = true;
		initSucceeds = true;
		interstitialsShown = 0;
		Agent = new Supersonic();
		SupersonicEvents.Reset();
	}
}
