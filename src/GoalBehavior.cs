/*
 * Each report puts named values in a dictionary and hands it, with an event name, to the admin
 * behaviour's analytics logger.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports stars and won puzzles to the analytics log.
/// </summary>
public class GoalBehavior : MonoBehaviour
{
	private void Awake()
	{
		Globals.goalBehavior = this;
	}

	public void RegisterNewStars(int stars)
	{
		// Reaches the logger through Globals.adminBehavior, which AdminBehavior sets in its Awake,
		// so reports must come after that.
		Globals.adminBehavior.AnalyticsLogEventWithParameters("New Stars", new Dictionary<string, object> {
		{ "Stars", stars },
		});
	}

	public void ReportPuzzleWon(bool isCustomGame, bool isNewDailyPuzzle, bool showAnswerWords, int seconds, int levelId)
	{
		Globals.adminBehavior.AnalyticsLogEventWithParameters("Puzzle Won", new Dictionary<string, object> {
		{ "Custom", isCustomGame },
		{ "New Daily", isNewDailyPuzzle },
		{ "Words Shown", showAnswerWords },
		{ "Time-Seconds", seconds },
		{ "Level", levelId },
		});
	}
}
