using UnityEngine;

/// <summary>
/// The store and device the game runs on, and its resources and screen sizes.
/// </summary>
public class NorvitiaPlatform
{
	public enum PlatformType { PC, iOS, GooglePlay, Amazon, MacAppStore, WindowsUniversal, Web }

	public static PlatformType platformType = PlatformType.PC;

	public float OriginalScreenWidth
	{
		get { return Globals.StandardWidth; }
	}

	public float OriginalScreenHeight
	{
		get { return Globals.StandardHeight; }
	}

	public float ScreenWidth
	{
		get { return Screen.width; }
	}

	public float ScreenHeight
	{
		get { return Screen.height; }
	}

	public NorvitiaPlatform()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android: platformType = PlatformType.GooglePlay; break;
		case RuntimePlatform.IPhonePlayer: platformType = PlatformType.iOS; break;
		default: platformType = PlatformType.PC; break;
		}
	}

	/// <summary>
	/// The text of a resource file, or null when there is none.
	/// </summary>
	public string ReadTextFile(string name)
	{
		TextAsset asset = Resources.Load<TextAsset>(name);
		return asset == null ? null : asset.text;
	}
}
