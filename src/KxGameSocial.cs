using UnityEngine;

/// <summary>
/// Posts the player's stars to the leaderboard.
/// </summary>
public class KxGameSocial
{
	public const string LEADERBOARD_STARS = "wordsearchepic.stars";

	private static KxGameSocial s_Instance = new KxGameSocial();

	public static KxGameSocial Instance
	{
		get { return s_Instance; }
	}

	public void ReportScore()
	{
		Social.ReportScore(Globals.savegame.score, LEADERBOARD_STARS, delegate(bool success) { });
	}
}
