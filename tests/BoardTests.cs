/*
 * Checks that the board and word list match the game being played, for custom, category, daily and
 * hard games, and that invalid words are broken up. Board rows are read from the scene as strings.
 * Each listed word is searched in all eight directions with the base class's Directions. Category
 * -100 selects the daily puzzles and -101 the hard levels, as the comparisons with
 * storedCategoryDailyPuzzles and storedHardLevels show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
	[Theory]
	[InlineData(0, 8, 6)]
	[InlineData(1, 11, 9)]
	public void NewCustomGameListsWordsThatCanBeReadOnTheBoard(int size, int width, int numWords)
	{
		StartCustom(size, 1);

		Assert.Equal(width, scene.BoardRows().Count);
		Assert.All(scene.BoardRows(), row => Assert.Equal(width, row.Length));
		Assert.Equal(numWords, Labels().Count);
		Assert.All(Labels(), word => Assert.NotEmpty(Directions(word)));
	}

	[Fact]
	public void CategoryLevelShowsTheLevelsLettersAndWords()
	{
		game.StartNewStoredGame(1, 2);

		Assert.Equal(Level(1, 2).letters, string.Concat(scene.BoardRows()));
		Assert.Equal(Level(1, 2).words.Select(word => word.word), Labels());
	}

	[Fact]
	public void DailyPuzzleShowsTheDailyLevel()
	{
		game.StartNewStoredGame(-100, 1);

		Assert.True(game.isDailyPuzzle);
		Assert.Equal(game.storedCategoryDailyPuzzles.levels[1].letters, string.Concat(scene.BoardRows()));
		Assert.Equal(game.storedCategoryDailyPuzzles.levels[1].words.Select(word => word.word), Labels());
	}

	[Fact]
	public void HardLevelMasksItsTwentySevenWordsBehindTheirFirstLetterAndShowsTheTapTip()
	{
		game.StartNewStoredGame(-101, 0);
		game.ShowHardLevelTapTip();

		GameBehavior.WordPlacement[] words = game.storedHardLevels.levels[0].words;
		// A hard word shows as its first letter followed by one underscore per remaining letter,
		// joined by spaces, so BEAR becomes "B_ _ _".
		Assert.Equal(words.Select(word => word.word[0] + string.Join(" ", Enumerable.Repeat("_", word.word.Length - 1))), Labels());
		Assert.True(scene.messageBox.goWindow.activeSelf);
		Assert.Equal(Globals.textManager.GetText("INFO TAP WORDS", null), scene.messageBox.textMessage.text);
		Assert.True(Globals.savegame.hasShownHardLevelCategoryMessage);
	}

	[Fact]
	public void StartingAMissingLevelReportsTheErrorAndReturnsToTheMainMenu()
	{
		List<string> reports = new List<string>();
		// Each upload's Error field is kept so the test can find the report raised by starting
		// level 99.
		WWW.handler = (url, form) => { reports.Add(form.fields["Error"]); return "ok"; };
		game.StartNewStoredGame(0, 99);
		Engine.Run(1f);

		Assert.True(scene.messageBox.goWindow.activeSelf);
		Assert.Equal(Globals.textManager.GetText("ERROR OCCURED", null), scene.messageBox.textMessage.text);
		Assert.False(scene.menuGameplay.gameObject.activeSelf);
		Assert.Contains(reports, report => report.Contains("StartNewStoredGame() exception"));
	}

	[Fact]
	public void DifficultyDecidesWhetherWordsAreWrittenBackwards()
	{
		// These are (dx, dy) steps (1,0), (0,1), (1,-1) and (1,1); their four opposites read a
		// word backwards.
		Tuple<int, int>[] forward = { Tuple.Create(1, 0), Tuple.Create(0, 1), Tuple.Create(1, -1), Tuple.Create(1, 1) };

		StartCustom(1, 0);
		// At difficulty 0 each word reads in some forward direction; at difficulty 3 each word
		// reads in some backward one.
		Assert.All(Labels(), word => Assert.Contains(Directions(word), forward.Contains));

		StartCustom(1, 3);
		Assert.All(Labels(), word => Assert.Contains(Directions(word), direction => !forward.Contains(direction)));
	}

	[Fact]
	public void InvalidWordsAreBrokenWithoutTouchingPlacedLetters()
	{
		StartCustom(1, 0);
		LetterBehavior[,] letters = Globals.letterManager.letters;
		// Four free cells in a row, of which the first two are then counted as a placed word's.
		LetterBehavior first = letters.Cast<LetterBehavior>().First(letter => letter.gridX <= 7 && Enumerable.Range(0, 4).All(i => letters[letter.gridX + i, letter.gridY].wordPlacementIndex == -1));
		LetterBehavior[] run = Enumerable.Range(0, 4).Select(i => letters[first.gridX + i, first.gridY]).ToArray();
		// The method is private, so it is called by reflection and repeated while it returns 1.
		MethodInfo replace = typeof(GameBehavior).GetMethod("ReplaceInvalidWordsInBoard", BindingFlags.Instance | BindingFlags.NonPublic);

		for (int i = 0; i < 4; ++i)
		{
			run[i].textLetter.text = "DAMN"[i].ToString();
		}
		// With the first two cells counted as a placed word's, only the M and N cells may be
		// replaced.
		run[0].wordPlacementIndex = run[1].wordPlacementIndex = 0;
		while ((int)replace.Invoke(game, null) == 1)
		{
		}
		Assert.Equal("DA", run[0].textLetter.text + run[1].textLetter.text);
		Assert.NotEqual("MN", run[2].textLetter.text + run[3].textLetter.text);

		// A match made only of placed letters cannot be broken and is left.
		run[2].textLetter.text = "M";
		run[3].textLetter.text = "N";
		run[2].wordPlacementIndex = run[3].wordPlacementIndex = 0;
		// With all four cells placed, the method returns 0 and the letters stay as they are.
		Assert.Equal(0, (int)replace.Invoke(game, null));
		Assert.Equal("DAMN", string.Concat(run.Select(letter => letter.textLetter.text)));
	}

	[Fact]
	public void RecentlyUsedCustomWordsAreAvoided()
	{
		List<string> words = game.puzzleSets.Where(set => set.nameID != "PZ INSECTS").SelectMany(set => set.words).ToList();
		// Every third word stays unused and the rest are queued as recently used, so a game that
		// avoids them can only pick from that third.
		List<string> unused = words.Where((word, i) => i % 3 == 0).ToList();
		foreach (string word in words.Except(unused))
		{
			Globals.savegame.usedCustomWords.Enqueue(word);
		}

		StartCustom(1, 0);

		Assert.All(Labels(), word => Assert.Contains(word, unused));
		// The words the new game chose are then found in the used queue too.
		Assert.All(Labels(), word => Assert.Contains(word, Globals.savegame.usedCustomWords));
	}
}
