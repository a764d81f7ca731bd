/*
 * Listens to Unity's log and uploads error and exception messages, plus those passed to CrashLog,
 * as a web form with device and build details. HandleLog keeps the latest message in output and
 * stack and then filters it. Once LIMIT_CRASHES entries are stored nothing more is sent; repeats
 * of the same message, stack and data are skipped, and one known message is ignored. Each accepted
 * entry starts the ThreadLogError coroutine, which posts the form and writes a successful reply to
 * result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class NorvitiaExceptionHandler : MonoBehaviour {
	/// <summary>
	/// Limit on distinct entries in LoggedExceptions; once it is reached, HandleLog ignores every
	/// later message.
	/// </summary>
	public const int LIMIT_CRASHES = 5;

	// Crash uploader
	public string output = string.Empty;
	public string stack = string.Empty;
	public string result = string.Empty;
	public string data = string.Empty;
	private List<string> LoggedExceptions = new List<string>();

	// Setup
	private static NorvitiaExceptionHandler s_Instance = null;

	public static NorvitiaExceptionHandler Instance
	{
		get 
		{	
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof(NorvitiaExceptionHandler)) as NorvitiaExceptionHandler;
				if(s_Instance == null && Application.isEditor == true) 
				{ 
					Debug.Log("Could not locate a NorvitiaExceptionHandler object. You have to have exactly one NorvitiaExceptionHandler in the scene."); 
				}
			}
			return s_Instance; 
		}
	}

	private void Awake() 
	{
		DontDestroyOnLoad(gameObject);
		LoggedExceptions.Clear();
	}

	void OnEnable() 
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable ()
	{
		Application.logMessageReceived -= HandleLog;
	}

	/// <summary>
	/// data is set only for the duration of HandleLog. The upload still sees it, because
	/// StartCoroutine runs ThreadLogError up to its first yield, where the form is built, before
	/// returning.
	/// </summary>
	public void CrashLog(string error,string stackTrace,string extraData="")
	{
		data = extraData;
		HandleLog(error,stackTrace,LogType.Exception);
		data = string.Empty;
	}

	void HandleLog(string error,string stackTrace,LogType type) 
	{
		// output and stack are overwritten for every message, including ones filtered out below.
		output = type.ToString() + ": " + error;
		stack = stackTrace;
		result = string.Empty;

		if( LoggedExceptions.Count >= LIMIT_CRASHES )
			return;

		if( type != LogType.Error && type != LogType.Exception )
			return;

		if( error.Contains("Call connect() and wait for onConnected()") == true )
			return;

		// The key joins message, stack and extra data, so the same error with different data is
		// sent again.
		if( LoggedExceptions.Contains(error+"-"+stackTrace+"-"+data) == true )
			return;
		
		LoggedExceptions.Add(error+"-"+stackTrace+"-"+data);

		if( Application.internetReachability != NetworkReachability.NotReachable )
			StartCoroutine(ThreadLogError(error,stackTrace));
	}
	
	IEnumerator ThreadLogError(string error,string stackTrace) 
	{
		WWWForm form = new WWWForm();
		// The count is 1 only for the first stored entry, which gets the "First -> " prefix.
		form.AddField( "Error" , (LoggedExceptions.Count==1?"First -> ":string.Empty)+error );
		form.AddField( "StackTrace" , stackTrace );
		form.AddField( "Key" , "YOUR_ERROR_LOG_KEY" );
		form.AddField( "Data" , data );
		form.AddField( "Product" , Globals.GAMENAME + " - " + NorvitiaPlatform.platformType.ToString() );
		form.AddField( "Version" , Globals.VERSION + " - " + Globals.VERSIONCODE );
		form.AddField( "DeviceModel" , SystemInfo.deviceModel );
		form.AddField( "DeviceType" , SystemInfo.deviceType.ToString() );
		form.AddField( "LoadedLevelName" , SceneManager.GetActiveScene().name );
		form.AddField( "MaxTextureSize" , SystemInfo.maxTextureSize );
		form.AddField( "OperatingSystem" , SystemInfo.operatingSystem );
		form.AddField( "Platform" , Application.platform.ToString() );
		form.AddField( "SystemMemorySize" , SystemInfo.systemMemorySize );
		form.AddField( "UnityVersion" , Application.unityVersion );
		form.AddField( "SystemLanguage" , Application.systemLanguage.ToString() );
		
		WWW www = new WWW(Globals.GetHttpsUrl("https://errorlog.example/logerror.php"),form);
		yield return www;
		// result is set only when the reply has no error.
		if( www != null && string.IsNullOrEmpty(www.error) )
			result = "Logged! " + www.text;
		www.Dispose();
	}
}
