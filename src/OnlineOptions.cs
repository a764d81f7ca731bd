/// <summary>
/// The options the game server would send, at their defaults.
/// </summary>
public static class OnlineOptions
{
	public static int showad1 = 1;
	public static int showad2 = 1;
	/// <summary>
	/// Minutes since the last full-screen ad before a finished puzzle shows another.
	/// </summary>
	public static int showad4_Min = 5;
	public static string interstitialsetup = "admob,ironsource";
}
