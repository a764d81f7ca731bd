/*
 * Picks, loads and shows fullscreen interstitial ads through either IronSource (Supersonic) or
 * AdMob, and shows or hides an AdMob bottom banner. A request from ShowInterstitial or
 * ShowStartupInterstitial goes through CallNextAdSystem. That method takes the first supported
 * entry of the comma-separated OnlineOptions.interstitialsetup list and calls that network's Show
 * method. An uninitialized network, a failed load or a failed show while a display is pending
 * hands over to the next entry in the list. Both networks share one set of flags:
 * showInterstitialAfterLoad marks a pending display, timeRequestedInterstitial dates it, and
 * isLoadingInterstitial allows one load at a time. SDK events, subscribed in Setup, finish each
 * load, show or close, and a close preloads the next ad.
 */
using UnityEngine;

public class NorvitiaAdSystem : MonoBehaviour {

	public const string		IRONSOURCE_APP_KEY_GOOGLEPLAY = "YOUR_IRONSOURCE_APP_KEY_GOOGLEPLAY";
	public const string		IRONSOURCE_APP_KEY_AMAZON = "YOUR_IRONSOURCE_APP_KEY_AMAZON";
	public const string		IRONSOURCE_APP_KEY_IOS = "YOUR_IRONSOURCE_APP_KEY_IOS";
	public const string		ADMOB_INTERSTITIAL_ID_GOOGLEPLAY = "YOUR_ADMOB_INTERSTITIAL_ID_GOOGLEPLAY";
	public const string		ADMOB_INTERSTITIAL_ID_AMAZON = "YOUR_ADMOB_INTERSTITIAL_ID_AMAZON";
	public const string		ADMOB_INTERSTITIAL_ID_IOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";
	public const string		ADMOB_BANNER_ID_GOOGLEPLAY = "YOUR_ADMOB_BANNER_ID_GOOGLEPLAY";
	public const string		ADMOB_BANNER_ID_AMAZON = "YOUR_ADMOB_BANNER_ID_AMAZON";
	public const string		ADMOB_BANNER_ID_IOS = "YOUR_ADMOB_BANNER_ID_IOS";
	/// <summary>
	/// Seconds, compared with Time.time differences. A load that finishes 7 or more seconds after
	/// the request is not shown; e.g. requested at 10.0 and ready at 18.5 gives 8.5, so the pending
	/// display is dropped.
	/// </summary>
	public const float		TIME_CHECK = 7f;
	/// <summary>
	/// Minutes, compared with TimeSpan.TotalMinutes in OnApplicationPause. The app must have been
	/// in the background at least 5 minutes before a resume asks for an interstitial.
	/// </summary>
	public const float		RESUME_AD_TIME = 5f;

	public const string		AD_SYSTEM_ADMOB = "admob";
	public const string		AD_SYSTEM_IRONSOURCE = "ironsource";
	/// <summary>
	/// Config entry that makes CallNextAdSystem pick a network at random from the same configured
	/// list.
	/// </summary>
	public const string		AD_SYSTEM_RANDOM = "random";

	/// <summary>
	/// Set when the app is paused; on resume the time away is measured from it.
	/// </summary>
	public System.DateTime	lastSessionTime = System.DateTime.Now;
	public bool				isShowingBannerAd = false;
	private bool			createdBannerAd = false;
	/// <summary>
	/// Whether a banner arriving from AdMob may stay visible; eventAdmobReceivedBannerAd hides it
	/// when this is false.
	/// </summary>
	private bool			canShowBannerAd = false;
	/// <summary>
	/// True while a requested interstitial should be displayed as soon as it is ready; false means
	/// loads only cache the ad.
	/// </summary>
	private bool			showInterstitialAfterLoad = false;
	/// <summary>
	/// The configured entry chosen last, kept as "random" when the random entry was picked, so a
	/// failed load continues after the random entry rather than after the resolved network.
	/// </summary>
	private string			lastAdSystem;
	private float			timeRequestedInterstitial;
	/// <summary>
	/// Shared by both networks, so while one is loading, the other's Show method neither loads nor
	/// shows.
	/// </summary>
	private bool			isLoadingInterstitial = false;
	private bool			isShowingInterstitial = false;
	/// <summary>
	/// Set when the startup ad must wait for IronSource's init result; both init events clear it
	/// and replay the request.
	/// </summary>
	private bool			queuedStartupInterstitial = false;
	/// <summary>
	/// Becomes true after either init event, success or failure, whereas ironsourceInterstitialInit
	/// is true only after success.
	/// </summary>
	private bool			ironsourceHasRunInit = false;
	private bool			ironsourceInterstitialInit = false;
	private bool			ironsourceCachedInterstitial = false;
	private bool			admobCachedInterstitial = false;

	// Setup
	private static NorvitiaAdSystem s_Instance = null;

	/// <summary>
	/// Lazily finds the scene's NorvitiaAdSystem and caches it; returns null when none exists.
	/// </summary>
	public static NorvitiaAdSystem Instance {
	get {
		if( s_Instance == null ) {
			s_Instance = FindObjectOfType(typeof(NorvitiaAdSystem)) as NorvitiaAdSystem;
			if( s_Instance == null && Application.isEditor == true ) {
				Debug.Log("Could not locate a NorvitiaAdSystem object. You have to have exactly one NorvitiaAdSystem in the scene.");
			}
		}
		return s_Instance;
	}
	}
		
	private void Awake() {
		// Keeps the object, its event subscriptions and its flags across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Does nothing in the editor. Starts IronSource with the app key chosen for the current
	/// platform and starts interstitial init with the advertising id. It then subscribes the
	/// IronSource and AdMob events handled below, and any exception is swallowed.
	/// </summary>
	public void Setup() {
		if( Application.isEditor == true )
			return;
		
		try {
			string iStrAppKey = IRONSOURCE_APP_KEY_GOOGLEPLAY;
			if( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay )
				iStrAppKey = IRONSOURCE_APP_KEY_GOOGLEPLAY;
			if( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon )
				iStrAppKey = IRONSOURCE_APP_KEY_AMAZON;
			if( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS )
				iStrAppKey = IRONSOURCE_APP_KEY_IOS;

			Supersonic.Agent.start();

			Supersonic.Agent.initInterstitial(iStrAppKey, KxNativeLib.GetAdvertisingID());
			
			SupersonicEvents.onInterstitialInitSuccessEvent += eventIronsourceInterstitialInitSuccessEvent;
			SupersonicEvents.onInterstitialInitFailedEvent += eventIronsourceInterstitialInitFailEvent;
			SupersonicEvents.onInterstitialReadyEvent += eventIronsourceInterstitialReadyEvent;
			SupersonicEvents.onInterstitialLoadFailedEvent += eventIronsourceInterstitialLoadFailedEvent;
			SupersonicEvents.onInterstitialShowSuccessEvent += eventIronsourceInterstitialShowSuccessEvent;
			SupersonicEvents.onInterstitialShowFailedEvent += eventIronsourceInterstitialShowFailEvent;
			SupersonicEvents.onInterstitialClickEvent += eventIronsourceInterstitialAdClickedEvent;
			SupersonicEvents.onInterstitialOpenEvent += eventIronsourceInterstitialAdOpenedEvent;
			SupersonicEvents.onInterstitialCloseEvent += eventIronsourceInterstitialAdClosedEvent;

			Prime31.AdMob.receivedAdEvent += eventAdmobReceivedBannerAd;
			Prime31.AdMob.interstitialReceivedAdEvent += eventAdmobReceivedInterstitialAd;
			Prime31.AdMob.interstitialFailedToReceiveAdEvent += eventAdmobFailedToReceiveInterstitialAd;
		}
		catch(System.Exception e) {
		}
	}

	/// <summary>
	/// Treats any OS string containing "Android OS 2." as unable to show ads; the show, preload and
	/// banner paths check it.
	/// </summary>
	private bool IsNotSupported() {
		if( UnityEngine.SystemInfo.operatingSystem.Contains("Android OS 2.") == true )
			return true;
		return false;
	}

	/// <summary>
	/// Builds the string "admobironsource,random"; callers test config entries against it with
	/// Contains, so a match is a substring test, not a comparison of whole entries.
	/// </summary>
	private string GetSupportedSystems() {
		string iSupportedSystems = string.Empty;
		iSupportedSystems += AD_SYSTEM_ADMOB;
		iSupportedSystems += AD_SYSTEM_IRONSOURCE;
		iSupportedSystems += "," + AD_SYSTEM_RANDOM;
		iSupportedSystems = iSupportedSystems.Trim().ToLower();
		return iSupportedSystems;
	}

	/// <summary>
	/// With current empty, returns the first supported entry of the configured list; otherwise
	/// returns the first supported entry after current. Example with setup "ironsource,admob":
	/// current "ironsource" gives "admob", while current "admob" gives an empty string, as does a
	/// current missing from the list.
	/// </summary>
	private string GetNextAdSystem(string current) {
		string supportedSystems = GetSupportedSystems();
		string[] systems = OnlineOptions.interstitialsetup.Trim().ToLower().Split(new string[] { "," },System.StringSplitOptions.RemoveEmptyEntries);
		if( string.IsNullOrEmpty(current) == true ) {
			foreach( string system in systems ) {
				if( supportedSystems.Contains(system) == true )
					return system;
			}
		}
		else {
			bool hit = false;
			foreach( string system in systems ) {
				if( hit == true ) {
					if( supportedSystems.Contains(system) == true )
						return system;
				}
				else if( system == current ) {
					hit = true;
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Draws up to 30 random entries and returns the first that is supported and is not "random"
	/// itself. After 30 misses it returns an empty string, which CallNextAdSystem sends to AdMob
	/// through the switch default.
	/// </summary>
	private string GetRandomAdSystem() {
		string supportedSystems = GetSupportedSystems();
		string[] systems = OnlineOptions.interstitialsetup.Trim().ToLower().Split(new string[] { "," },System.StringSplitOptions.RemoveEmptyEntries);

		for( int i=0;i<30;i++ ) {
			string random = systems[Random.Range(0,systems.GetUpperBound(0)+1)];
			if( supportedSystems.Contains(random) == true && random != AD_SYSTEM_RANDOM )
				return random;
		}

		return string.Empty;
	}

	/// <summary>
	/// When the list is exhausted the pending display is cancelled. An unrecognized or empty name
	/// reaches the default branch and goes to AdMob. An exception cancels the display and is
	/// reported through CrashLog.
	/// </summary>
	private void CallNextAdSystem(string current) {
		string iNextSystem = GetNextAdSystem(current);
		if( string.IsNullOrEmpty(iNextSystem) == true ) {
			AfterInterstitial();
			return;
		}

		// Stored before the random entry is resolved, so FailedLoadInterstitial can resume after
		// the "random" entry.
		lastAdSystem = iNextSystem;
		if( iNextSystem == AD_SYSTEM_RANDOM )
			iNextSystem = GetRandomAdSystem();

		try {
			switch( iNextSystem ) {
				case AD_SYSTEM_ADMOB:
				default: {
					ShowInterstitialAdmob();
					break;
				}
				
				case AD_SYSTEM_IRONSOURCE: {
					ShowInterstitialIronsource();
					break;
				}
			}
		} catch( System.Exception e ) {
			AfterInterstitial();
			NorvitiaExceptionHandler.Instance.CrashLog("Interstitial Ad Exception",e.ToString());
		}
	}

	public void AfterInterstitial() {
		showInterstitialAfterLoad = false;
	}

	/// <summary>
	/// Skips the ad when unsupported, when xeno is set, when offline, on first launch or when
	/// showad1 is not 1. If IronSource is the first configured system and its init has not reported
	/// yet, the request is parked in queuedStartupInterstitial and replayed by the init event.
	/// </summary>
	public void ShowStartupInterstitial() {
		if( IsNotSupported() == true || Globals.savegame.xeno == true || Application.internetReachability == NetworkReachability.NotReachable) {
			AfterInterstitial();
			return;
		}
		
		if( Globals.savegame.firstLaunch == false && OnlineOptions.showad1 == 1 ) {
			if( GetNextAdSystem(string.Empty) == AD_SYSTEM_IRONSOURCE && ironsourceHasRunInit == false ) {
				queuedStartupInterstitial = true;
				AfterInterstitial();
			}
			else {
				ShowInterstitial();
			}
		}
		else {
			AfterInterstitial();
		}
	}

	/// <summary>
	/// Gate order: showad1 must be 1, the device supported, xeno off, the network reachable, and at
	/// least 3 units of GetDateTimeNowAsMinutes must have passed since lastShownFullscreenAd; e.g.
	/// stored 100 and now 102 cancels the request. The timestamp is stored before any network
	/// answers, so a failed load still starts the wait.
	/// </summary>
	public void ShowInterstitial() {
		if( OnlineOptions.showad1 != 1 ) {
			AfterInterstitial();
			return;
		}

		if( IsNotSupported() == true || (Globals.savegame != null && Globals.savegame.xeno == true) || Application.internetReachability == NetworkReachability.NotReachable ) {
			AfterInterstitial();
			return;
		}

		if( Globals.savegame != null && Globals.GetDateTimeNowAsMinutes() - Globals.savegame.lastShownFullscreenAd < 3 ) {
			AfterInterstitial();
			return;
		}

		showInterstitialAfterLoad = true;
		
		if( Globals.savegame != null )
			Globals.savegame.lastShownFullscreenAd = Globals.GetDateTimeNowAsMinutes();
		
		// Start of the TIME_CHECK window that the load events measure against.
		timeRequestedInterstitial = Time.time;
		CallNextAdSystem(string.Empty);
	}

	/// <summary>
	/// Starts a load through the same system chain without asking to display, so the ad is cached
	/// for the next ShowInterstitial.
	/// </summary>
	private void PreloadInterstitial() {
		if( IsNotSupported() == true || (Globals.savegame != null && Globals.savegame.xeno == true) || Application.internetReachability == NetworkReachability.NotReachable ) {
			return;
		}

		Debug.Log("PreloadInterstitial");

		showInterstitialAfterLoad = false;
		
		timeRequestedInterstitial = Time.time;
		CallNextAdSystem(string.Empty);
	}

	/// <summary>
	/// If IronSource is not initialized, the request goes to the next system. Otherwise a cached ad
	/// is shown when a display is pending, and a load is started when nothing is loading and
	/// nothing is cached; the ready event then decides on display. A cached ad without a pending
	/// display stays cached. forceShow marks a display as pending and restarts the TIME_CHECK
	/// window.
	/// </summary>
	public void ShowInterstitialIronsource(bool forceShow=false) {
		if( ironsourceInterstitialInit == false ) {
			CallNextAdSystem(AD_SYSTEM_IRONSOURCE);
			return;
		}

		if( forceShow == true ) {
			showInterstitialAfterLoad = true;
			timeRequestedInterstitial = Time.time;
		}	

		try {
			if( ironsourceCachedInterstitial == true && showInterstitialAfterLoad == true ) {
				ShowLoadedInterstitialIronsource();
				return;
			}

			if( isLoadingInterstitial == false && ironsourceCachedInterstitial == false ) {
				LoadInterstitialIronsource();
				return;
			}
		} catch(System.Exception e) {
		}
	}

	/// <summary>
	/// Same outcomes as ShowInterstitialIronsource, using AdMob's own initialization state and
	/// cache flag.
	/// </summary>
	public void ShowInterstitialAdmob(bool forceShow=false) {
		if( Prime31.AdMobAndroid.isInitialized == false ) {
			CallNextAdSystem(AD_SYSTEM_ADMOB);
			return;
		}

		if( forceShow == true ) {
			showInterstitialAfterLoad = true;
			timeRequestedInterstitial = Time.time;
		}		
		
		if( admobCachedInterstitial == true && showInterstitialAfterLoad == true ) {
			ShowLoadedInterstitialAdmob();
			return;
		}
		
		if( isLoadingInterstitial == false && admobCachedInterstitial == false ) {
			LoadInterstitialAdmob();
			return;
		}
	}

	/// <summary>
	/// Flags are cleared before the SDK call, so the cached ad counts as used even if showing
	/// throws; isShowingInterstitial lets the close event or a resume run ClosedInterstitial.
	/// </summary>
	private void ShowLoadedInterstitialIronsource() {
		isShowingInterstitial = true;
		showInterstitialAfterLoad = false;
		isLoadingInterstitial = false;
		ironsourceCachedInterstitial = false;

		try {
			Supersonic.Agent.showInterstitial();
		} catch(System.Exception e) {
		}
	}

	private void ShowLoadedInterstitialAdmob() {
		isShowingInterstitial = true;
		showInterstitialAfterLoad = false;
		isLoadingInterstitial = false;
		admobCachedInterstitial = false;

		// The SDK's own ready check is required in addition to admobCachedInterstitial.
		try {
			if( Prime31.AdMob.isInterstitialReady() == true )
				Prime31.AdMob.displayInterstitial();
		} catch(System.Exception e) {
		}
	}

	/// <summary>
	/// The loading flag is set before the request and cleared on an exception, so a throwing SDK
	/// does not block later loads.
	/// </summary>
	private void LoadInterstitialIronsource() {
		try {
			isLoadingInterstitial = true;
			Supersonic.Agent.loadInterstitial();
		} catch(System.Exception e) {
			isLoadingInterstitial = false;
		}
	}

	/// <summary>
	/// Requests with the GooglePlay or the Amazon id only; the result arrives through
	/// eventAdmobReceivedInterstitialAd or eventAdmobFailedToReceiveInterstitialAd.
	/// </summary>
	private void LoadInterstitialAdmob() {
		isLoadingInterstitial = true;

		if( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay )
			Prime31.AdMobAndroid.requestInterstitial(ADMOB_INTERSTITIAL_ID_GOOGLEPLAY);
		else if( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon )
			Prime31.AdMobAndroid.requestInterstitial(ADMOB_INTERSTITIAL_ID_AMAZON);
	}

	/// <summary>
	/// Ends a display and preloads the next ad with showInterstitialAfterLoad false, so that ad is
	/// only cached.
	/// </summary>
	private void ClosedInterstitial() {
		isShowingInterstitial = false;
		showInterstitialAfterLoad = false;

		AfterInterstitial();
		PreloadInterstitial();
	}

	private void OnApplicationPause(bool paused) {
		if( Application.isEditor == true )
			return;
			
		if(paused==true) { // Activity sent to background
			lastSessionTime = System.DateTime.Now;
			try { Supersonic.Agent.onPause(); } catch(System.Exception e) {}
		}
		else { // Activity resumed to foreground
			try { Supersonic.Agent.onResume(); } catch(System.Exception e) {}
			// A resume while an interstitial is marked as showing is treated as its close.
			if( isShowingInterstitial == true )
				ClosedInterstitial();

			// Example: paused at 12:00 and resumed at 12:06 gives 6 minutes, at least
			// RESUME_AD_TIME. With showad2 == 1 this calls ShowInterstitial, whose own gates still
			// apply.
			System.TimeSpan iDifference = System.DateTime.Now.Subtract(lastSessionTime);
			if( iDifference.TotalMinutes >= RESUME_AD_TIME ) {
				if( OnlineOptions.showad2 == 1 )
					ShowInterstitial();
			}
		}
	}

	/// <summary>
	/// Does nothing beyond clearing the loading flag unless a display is pending. Within TIME_CHECK
	/// it tries the next configured system after the failed one, or after the "random" entry when
	/// that was chosen; later than that it cancels the display. Example: requested at 3.0 and
	/// failed at 5.0 gives 2.0, so the next system is asked.
	/// </summary>
	private void FailedLoadInterstitial(string fromAdSystem) {
		float timeDiff = Time.time - timeRequestedInterstitial;
		isLoadingInterstitial = false;

		if( showInterstitialAfterLoad == true ) {
			if( timeDiff < TIME_CHECK ) {
				if( lastAdSystem == AD_SYSTEM_RANDOM )
					CallNextAdSystem(AD_SYSTEM_RANDOM);
				else
					CallNextAdSystem(fromAdSystem);	
			}
			else {
				AfterInterstitial();
			}
		}
	}

	/// <summary>
	/// Returns early when unsupported, already showing, xeno is set without forceShow, offline, or
	/// showad2 is not 1. The banner is created once, at bottom centre, with the Amazon id or
	/// otherwise the GooglePlay id, and later calls reveal it. isShowingBannerAd becomes true even
	/// when AdMob is not initialized.
	/// </summary>
	public void ShowBannerAd(bool setCanShowBannerAd=true,bool forceShow=false) {
		if( IsNotSupported() == true )
			return;
			
		if( isShowingBannerAd == true )
			return;

		if( Globals.savegame.xeno == true && forceShow == false )
			return;

		if( Application.internetReachability == NetworkReachability.NotReachable )
			return;

		if( OnlineOptions.showad2 != 1 )
			return;
	
		if( Prime31.AdMobAndroid.isInitialized == true ) {
			if( createdBannerAd == false ) {
				string iBannerId = ADMOB_BANNER_ID_GOOGLEPLAY;
				if( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon )
					iBannerId = ADMOB_BANNER_ID_AMAZON;

				try {
					Prime31.AdMobAndroid.createBanner(iBannerId,Prime31.AdMobAndroidAd.Banner,Prime31.AdMobAdPlacement.BottomCenter);
				} catch(System.Exception e) {
				}
				
				createdBannerAd = true;
			}
			else {
				try { Prime31.AdMobAndroid.hideBanner(false); } catch(System.Exception e) {}
			}
		}

		isShowingBannerAd = true;
		canShowBannerAd = setCanShowBannerAd;
	}

	/// <summary>
	/// canShowBannerAd is cleared before the early return, so a banner that arrives later hides
	/// itself through eventAdmobReceivedBannerAd.
	/// </summary>
	public void HideBannerAd() {
		canShowBannerAd = false;

		if( isShowingBannerAd == false )
			return;

		try { Prime31.AdMobAndroid.hideBanner(true); } catch(System.Exception e) {}
		isShowingBannerAd = false;
	}

	/*
	 * EVENTS
	 */

	private void eventIronsourceInterstitialInitSuccessEvent() {
		Debug.Log("eventIronsourceInterstitialInitSuccessEvent");
		ironsourceHasRunInit = true;
		ironsourceInterstitialInit = true;

		// Preloads only when IronSource is the first configured system and no load of either
		// network is running; a parked startup request is displayed instead.
		if( GetNextAdSystem(string.Empty) == AD_SYSTEM_IRONSOURCE && isLoadingInterstitial == false ) {
			if( queuedStartupInterstitial == true ) {
				queuedStartupInterstitial = false;
				ShowInterstitial();
			}
			else {
				LoadInterstitialIronsource();
			}
		}
	}
	
	private void eventIronsourceInterstitialInitFailEvent(SupersonicError error) {
		Debug.Log("eventIronsourceInterstitialInitFailEvent: " + error.ToString());
		ironsourceHasRunInit = true;
		ironsourceInterstitialInit = false;

		// Only a parked startup request is passed on after a failed init: ShowInterstitialIronsource
		// finds no init and moves it to the next configured system.
		if( queuedStartupInterstitial == true ) {
			queuedStartupInterstitial = false;
			ShowInterstitial();
		}
	}
	
	private void eventIronsourceInterstitialReadyEvent() {
		Debug.Log("eventIronsourceInterstitialReadyEvent");

		// Measured before timeRequestedInterstitial is reset to 0 below.
		float timeDiff = Time.time - timeRequestedInterstitial;

		ironsourceCachedInterstitial = true;

		// A ready ad within TIME_CHECK of a pending request is shown at once; a late one stays
		// cached and the pending display is dropped.
		if( showInterstitialAfterLoad == true ) {
			if( timeDiff < TIME_CHECK ) {
				ShowLoadedInterstitialIronsource();
			}
			else {
				AfterInterstitial();
			}
		}

		isLoadingInterstitial = false;
		// After this reset, a later event without a fresh request measures from zero, which fails
		// TIME_CHECK once the game has run 7 seconds.
		timeRequestedInterstitial = 0;
	}
	
	private void eventIronsourceInterstitialLoadFailedEvent(SupersonicError error) {
		float timeDiff = Time.time - timeRequestedInterstitial;
		Debug.Log("eventIronsourceInterstitialLoadFailedEvent: " + timeDiff + ", " + error.ToString());

		ironsourceCachedInterstitial = false;
		FailedLoadInterstitial(AD_SYSTEM_IRONSOURCE);
	}
	
	private void eventIronsourceInterstitialShowSuccessEvent() {
		Debug.Log("eventIronsourceInterstitialShowSuccessEvent");
	}
	
	private void eventIronsourceInterstitialShowFailEvent(SupersonicError error) {
		Debug.Log("eventIronsourceInterstitialShowFailEvent: " + error.ToString());

		// Routed through FailedLoadInterstitial, which clears the loading flag and hands over to
		// the next system only if a display is pending.
		ironsourceCachedInterstitial = false;
		FailedLoadInterstitial(AD_SYSTEM_IRONSOURCE);
	}
	
	private void eventIronsourceInterstitialAdClickedEvent() {
		Debug.Log("eventIronsourceInterstitialAdClickedEvent");
	}
	
	private void eventIronsourceInterstitialAdOpenedEvent() {
		Debug.Log("eventIronsourceInterstitialAdOpenedEvent");
	}
	
	private void eventIronsourceInterstitialAdClosedEvent() {
		Debug.Log("eventIronsourceInterstitialAdClosedEvent");
		
		// Acts only on an ad this class marked as showing, so a close that arrives after a resume
		// already handled it does nothing.
		if( isShowingInterstitial == true )
			ClosedInterstitial();
	}

	private void eventAdmobReceivedBannerAd() {
		Debug.Log("eventAdmobReceivedBannerAd");
		
		// A banner that arrives after HideBannerAd or ShowBannerAd(false) is hidden at once.
		if( canShowBannerAd == false )
			HideBannerAd();
	}

	private void eventAdmobReceivedInterstitialAd() {
		float timeDiff = Time.time - timeRequestedInterstitial;
		Debug.Log("eventAdmobReceivedInterstitialAd: " + timeDiff);

		admobCachedInterstitial = true;

		if( showInterstitialAfterLoad == true ) {
			// Unlike the IronSource path, display also needs the SDK's ready check; a failed check
			// or a late load drops the pending display and keeps the ad cached.
			if( Prime31.AdMob.isInterstitialReady() == true && timeDiff < TIME_CHECK ) {
				ShowLoadedInterstitialAdmob();
			}
			else {
				AfterInterstitial();
			}
		}

		isLoadingInterstitial = false;
		timeRequestedInterstitial = 0;
	}

	private void eventAdmobFailedToReceiveInterstitialAd(string error) {
		float timeDiff = Time.time - timeRequestedInterstitial;
		Debug.Log("eventAdmobFailedToReceiveInterstitialAd: " + timeDiff + ", " + error);
		
		// Clearing the cache flag lets the next ShowInterstitialAdmob start a fresh load.
		admobCachedInterstitial = false;
		FailedLoadInterstitial(AD_SYSTEM_ADMOB);
	}
}
