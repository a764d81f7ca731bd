/*
 * Plays levels to the end and checks what finishing records, shows, saves and reports. Finish
 * starts a level and waits five seconds, so the recorded time is at least five. It then drags
 * every listed word and waits three seconds for the finish window. Restarts between steps show the
 * values were read back from the save.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class FinishTests : GameTest
{
	private void Finish(int category, int level)
	{
		game.StartNewStoredGame(category, level);
		Engine.Run(5f);
		foreach (GameBehavior.WordPlacement word in game.storedCategories[category].levels[level].words)
		{
			DragWord(word);
		}
		Engine.Run(3f);
	}

	[Fact]
	public void FinishingALevelRecordsItShowsTheWindowSavesAndReports()
	{
		Finish(0, 1);

		// One finished level gives one star, shown in the admin text and sent as the only reported
		// score.
		Assert.Equal(1, Globals.savegame.score);
		Assert.Equal("1", scene.admin.textStars.text);
		Assert.True(Globals.savegame.completedCategories.Single(entry => entry.category == "PZ ANIMALS").levelsCompleted[1]);
		int time = Globals.savegame.storedLevelTimes.GetTime(0, 1);
		Assert.True(time >= 5);
		Assert.True(scene.menuGameplay.goFinishedWindow.activeSelf);
		Assert.Equal(KTimer.SecondsToClockString(time, false, false, true, false), scene.menuGameplay.textFinishedTime.text);
		// On the first finish there is no best time yet, so dashes are shown; after a replay the
		// first time is shown as best.
		Assert.Equal("--:--", scene.menuGameplay.textFinishedBestTime.text);
		Assert.Equal(new long[] { 1 }, Social.reportedScores);
		Assert.Contains(Analytics.events, e => e.Key == "Completed Category Puzzle" && (string)e.Value["Category"] == "PZ ANIMALS");
		Assert.Contains(Analytics.events, e => e.Key == "Puzzle Won");

		Restart();
		Assert.Equal(1, Globals.savegame.score);
		Assert.Equal(time, Globals.savegame.storedLevelTimes.GetTime(0, 1));

		Finish(0, 1);
		Assert.Equal(KTimer.SecondsToClockString(time, false, false, true, false), scene.menuGameplay.textFinishedBestTime.text);
	}

	[Fact]
	public void FinishingADailyPuzzleSchedulesTheReminder()
	{
		game.StartNewStoredGame(-100, 2);
		// Highlighting all nine words finishes the daily puzzle without any drag.
		for (int i = 0; i < 9; ++i)
		{
			game.HighlightNotFoundWord(i);
		}
		Engine.Run(3f);

		AndroidNotificationConfiguration reminder = EtceteraAndroid.scheduled.Single();
		Assert.Equal(Globals.textManager.GetText("notification daily", null), reminder.subtitle);
		// The reminder is set between 35 and 59 hours ahead.
		Assert.InRange(reminder.secondsFromNow, 35 * 3600, 59 * 3600);
		Assert.Equal(2, Globals.savegame.lastDailyPuzzleCompleted);
		Assert.Contains(Analytics.events, e => e.Key == "Completed Daily Puzzle");
	}

	[Fact]
	public void SaveThenContinueRestoresACustomBoardAndAStoredLevel()
	{
		StartCustom(0, 2, true);
		game.HighlightNotFoundWord(1);
		game.RevealRandomWord();
		// hintsUsed is raised by hand so the saved gameplay holds a changed count.
		Globals.savegame.savedGameplay.hintsUsed++;
		string board = string.Concat(scene.BoardRows());
		// Hidden words show as underscores, so only revealed or found labels are kept, sorted so
		// their order does not matter.
		string[] shown = Labels().Where(label => !label.StartsWith("_")).OrderBy(label => label).ToArray();
		string found = game.foundWords[0].word;
		game.SavePuzzleGameplay();
		Globals.saveManager.Save(true);

		Restart();
		game.ContinuePreviousGame();
		Assert.Equal(board, string.Concat(scene.BoardRows()));
		Assert.Equal(shown, Labels().Where(label => !label.StartsWith("_")).OrderBy(label => label));
		Assert.True(IsFound(Labels().IndexOf(found)));
		Assert.Equal(found, game.foundWords[0].word);

		game.StartNewStoredGame(2, 3);
		DragWord(Level(2, 3).words[6]);
		game.SavePuzzleGameplay();
		Globals.saveManager.Save(true);

		Restart();
		game.ContinuePreviousGame();
		// The board rows are upper-cased before the comparison with the stored level letters.
		Assert.Equal(Level(2, 3).letters, string.Concat(scene.BoardRows()).ToUpper());
		Assert.Equal(new[] { 6 }, Enumerable.Range(0, 9).Where(IsFound));
	}
}
