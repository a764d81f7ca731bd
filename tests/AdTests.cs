/*
 * Drives the ad system through the scene and checks, by the AdMob and Supersonic counters, which
 * interstitials and banners appear. Each test begins with one frame already run. Tests change the
 * shared static network setting, and Dispose puts it back to admob then ironsource. Interstitial
 * spacing is cleared by moving the saved time of the last full-screen ad back. ShowInterstitial
 * asks for an ad and then runs half a second so the chosen network can answer.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
	public AdTests()
	{
		// Runs one frame so the scene's startup has run before a test asks for ads.
		Engine.Frame(1f / 30f);
	}

	public override void Dispose()
	{
		// The setup string is static and outlives the test instance, so it is reset before the
		// save folder is removed.
		OnlineOptions.interstitialsetup = "admob,ironsource";
		base.Dispose();
	}

	private void ShowInterstitial()
	{
		scene.adSystem.ShowInterstitial();
		Engine.Run(0.5f);
	}

	[Fact]
	public void StartupInterstitialShowsFromTheSecondStart()
	{
		Engine.Run(0.5f);
		Assert.Equal(0, AdMob.interstitialsShown);

		Globals.saveManager.Save(true);
		// The startup interstitial needs a saved earlier start: the first run above showed none,
		// and the restart on the same save shows one.
		Restart();
		Engine.Run(0.5f);
		Assert.Equal(1, AdMob.interstitialsShown);
	}

	[Fact]
	public void AdmobWithoutAnAdFallsToIronsource()
	{
		AdMob.hasAd = false;
		ShowInterstitial();

		Assert.Equal(0, AdMob.interstitialsShown);
		Assert.Equal(1, Supersonic.interstitialsShown);
	}

	[Fact]
	public void AnAdmobAdArrivingTooLateIsKeptAndTheNextNetworkCanStillLoad()
	{
		scene.adSystem.ShowInterstitial();
		// Waiting one second past the ad system's time check makes the AdMob answer too late, so
		// none is shown.
		Engine.Frame(NorvitiaAdSystem.TIME_CHECK + 1);
		Assert.Equal(0, AdMob.interstitialsShown);

		OnlineOptions.interstitialsetup = "ironsource";
		// Moving the stored last-ad time back by 3 clears the spacing that would otherwise block
		// the next request.
		Globals.savegame.lastShownFullscreenAd -= 3;
		ShowInterstitial();
		Assert.Equal(1, Supersonic.interstitialsShown);
	}

	[Fact]
	public void RandomPicksAConfiguredNetwork()
	{
		// With random listed first, only ironsource is expected to show.
		OnlineOptions.interstitialsetup = "random,ironsource";
		ShowInterstitial();

		Assert.Equal(0, AdMob.interstitialsShown);
		Assert.Equal(1, Supersonic.interstitialsShown);
	}

	[Fact]
	public void InterstitialsKeepThreeMinutesApart()
	{
		ShowInterstitial();
		ShowInterstitial();
		Assert.Equal(1, AdMob.interstitialsShown);

		Globals.savegame.lastShownFullscreenAd -= 3;
		ShowInterstitial();
		Assert.Equal(2, AdMob.interstitialsShown);
	}

	[Fact]
	public void RemovedAdsShowNoInterstitialOrBanner()
	{
		// Setting the xeno flag on the save keeps both the interstitial and the banner from
		// showing.
		Globals.savegame.xeno = true;
		ShowInterstitial();
		scene.adSystem.ShowBannerAd();
		Engine.Frame(1f / 30f);

		Assert.Equal(0, AdMob.interstitialsShown + Supersonic.interstitialsShown);
		Assert.False(AdMob.bannerCreated);
	}

	[Fact]
	public void ResumingAfterFiveMinutesShowsAnInterstitial()
	{
		Engine.Pause(true);
		// The last session time is set while paused to stand for time away: one minute brings no
		// ad, six minutes bring one.
		scene.adSystem.lastSessionTime = DateTime.Now.AddMinutes(-1);
		Engine.Pause(false);
		Engine.Run(0.5f);
		Assert.Equal(0, AdMob.interstitialsShown);

		Engine.Pause(true);
		scene.adSystem.lastSessionTime = DateTime.Now.AddMinutes(-6);
		Engine.Pause(false);
		Engine.Run(0.5f);
		Assert.Equal(1, AdMob.interstitialsShown);
	}

	[Fact]
	public void BannerShowsAndHidesAndOneArrivingAfterHideStaysHidden()
	{
		scene.adSystem.ShowBannerAd();
		Engine.Frame(1f / 30f);
		Assert.True(AdMob.bannerVisible);

		scene.adSystem.HideBannerAd();
		Assert.False(AdMob.bannerVisible);
		scene.adSystem.ShowBannerAd();
		Assert.True(AdMob.bannerVisible);

		Restart();
		scene.adSystem.ShowBannerAd();
		// A hide issued before the banner loads still holds: after the frame the banner is loaded
		// but not visible.
		scene.adSystem.HideBannerAd();
		Engine.Frame(1f / 30f);
		Assert.True(AdMob.bannerLoaded);
		Assert.False(AdMob.bannerVisible);

		Restart();
		scene.adSystem.ShowBannerAd(false);
		Engine.Frame(1f / 30f);
		Assert.False(AdMob.bannerVisible);
		Assert.False(scene.adSystem.isShowingBannerAd);
	}
}
