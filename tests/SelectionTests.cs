/*
 * Drags across the board and calls the hint, reveal, solve and tutorial methods. Each test checks
 * which labels take the theme's found colour and how many highlighters are active. A label counts
 * as found when its colour equals the current theme's found colour, so these colour checks are
 * also the found checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SelectionTests : GameTest
{
	private int ActiveHighlighters()
	{
		return game.wordHighlighters.Count(highlighter => highlighter.gameObject.activeSelf);
	}

	[Fact]
	public void DraggingAListedWordMarksItFoundAndAWrongDragDoesNot()
	{
		game.StartNewStoredGame(0, 0);

		// A drag from (0,0) to (3,0) matches no listed word: no selected text, no highlighter and
		// no found label follow.
		scene.Drag(0, 0, 3, 0);
		Assert.Equal(string.Empty, game.textSelectedWord.text);
		Assert.Equal(0, ActiveHighlighters());
		Assert.DoesNotContain(Enumerable.Range(0, 9), IsFound);

		DragWord(Level(0, 0).words[0]);
		Assert.Equal(Level(0, 0).words[0].word, game.textSelectedWord.text);
		Assert.True(IsFound(0));
		Assert.Equal(1, Enumerable.Range(0, 9).Count(IsFound));
		Assert.Equal(1, ActiveHighlighters());
		// The drag highlight is hidden after the drop, while the found word keeps its own
		// highlighter.
		Assert.False(game.highlightImage.gameObject.activeSelf);
	}

	[Fact]
	public void ADragDrawnBackBelowFourLettersFindsNothing()
	{
		game.StartNewStoredGame(0, 1);
		GameBehavior.WordPlacement word = Level(0, 1).words[4];
		Assert.Equal("BEAR", word.word);

		// The drag reaches the word's end and then ends one column to its right; no find and no
		// selected text are expected.
		scene.Drag(word.startx, word.starty, word.endx, word.endy, word.endx + 1, word.endy);

		Assert.False(IsFound(4));
		Assert.Equal(string.Empty, game.textSelectedWord.text);
	}

	[Fact]
	public void ADragThatOvershootsByOneCellStillFindsTheWord()
	{
		game.StartNewStoredGame(0, 0);
		GameBehavior.WordPlacement word = Level(0, 0).words[0];
		// The word is checked to be horizontal, so one extra column is a straight overshoot; the
		// found end stays at the word's real end.
		Assert.Equal(word.starty, word.endy);

		scene.Drag(word.startx, word.starty, word.endx + 1, word.endy);

		Assert.True(IsFound(0));
		Assert.Equal(new Vector2(word.endx, word.endy), game.foundWords[0].endPos);
	}

	[Fact]
	public void ABackwardSelectionFindsTheWord()
	{
		game.StartNewStoredGame(0, 0);
		GameBehavior.WordPlacement word = Level(0, 0).words[2];

		// Dragging from end to start finds the word with reverse set and its text still in reading
		// order.
		scene.Drag(word.endx, word.endy, word.startx, word.starty);

		Assert.True(IsFound(2));
		Assert.True(game.foundWords[0].reverse);
		Assert.Equal(word.word, game.foundWords[0].word);
	}

	[Fact]
	public void ADragOffTheBoardIsClampedToItsEdge()
	{
		game.StartNewStoredGame(0, 0);
		GameBehavior.WordPlacement word = Level(0, 0).words[1];
		// The word ends on row 10, the last row of the 11-row board, so the two rows beyond must
		// be clamped back to it.
		Assert.Equal(10, word.endy);

		scene.Drag(word.startx, word.starty, word.endx, word.endy + 2);

		Assert.True(IsFound(1));
	}

	[Fact]
	public void HintRevealsAnUnfoundWordFindMarksALabelAndSolveHighlightsEveryWord()
	{
		StartCustom(1, 1, true);
		// Hidden answer words give labels that begin with an underscore.
		Assert.All(Labels(), label => Assert.StartsWith("_", label));

		game.HighlightNotFoundWord(4);
		Assert.True(IsFound(4));
		Assert.Equal(game.foundWords[0].word, scene.wordLabels[4].text);

		// Reveal uncovers one more label without marking it found and records it in revealedWord1.
		game.RevealRandomWord();
		int[] revealed = Enumerable.Range(0, 9).Where(i => !scene.wordLabels[i].text.StartsWith("_")).ToArray();
		Assert.Equal(2, revealed.Length);
		Assert.False(IsFound(revealed.Single(i => i != 4)));
		Assert.NotEqual(-1, Globals.savegame.savedGameplay.revealedWord1);

		// Solving after a find leaves the found word's highlighter and adds one to every other.
		game.StartNewStoredGame(0, 0);
		DragWord(Level(0, 0).words[0]);
		game.SolvePuzzle();
		// Nine highlighters are active: the dragged word's and one added for each of the other
		// eight words.
		Assert.Equal(9, ActiveHighlighters());
		List<string> rows = scene.BoardRows();
		// Each word is read from its start, stepping by the sign of end minus start and
		// lower-cased as the board shows it; a start of (2,3) and an end of (5,3) give the step
		// (1,0).
		Assert.All(Level(0, 0).words, word => Assert.True(ReadsAt(rows, word.word.ToLower(), word.startx, word.starty, Math.Sign(word.endx - word.startx), Math.Sign(word.endy - word.starty)), word.word));
	}

	[Fact]
	public void TutorialMovesThroughItsStepsAsWordsAreFound()
	{
		game.StartNewStoredGame(0, 0);
		GameBehavior.WordPlacement[] words = Level(0, 0).words;

		// The steps go 2, then 3 after the first find, 4 after the second, 6 after the fourth and
		// 0 after the fifth; the lower box carries both the second and the third message.
		game.TutorialStart();
		Assert.Equal(2, game.showTutorial);
		Assert.True(game.goTutorialUpper.activeSelf);
		Assert.Equal(Globals.textManager.GetText("TUT MARK WORDS", null), game.textTutorialTextUpper.text);

		DragWord(words[0]);
		Assert.Equal(3, game.showTutorial);
		Assert.False(game.goTutorialUpper.activeSelf);
		Assert.True(game.goTutorialLower.activeSelf);
		Assert.Equal(Globals.textManager.GetText("TUT 2ND MSG", null), game.textTutorialTextLower.text);

		DragWord(words[1]);
		Assert.Equal(4, game.showTutorial);
		Assert.False(game.goTutorialLower.activeSelf);

		DragWord(words[2]);
		DragWord(words[3]);
		Assert.Equal(6, game.showTutorial);
		Assert.True(game.goTutorialLower.activeSelf);
		Assert.Equal(Globals.textManager.GetText("TUT 3RD MSG", null), game.textTutorialTextLower.text);
		Assert.True(Globals.savegame.hasShownTutorial);

		DragWord(words[4]);
		Assert.Equal(0, game.showTutorial);
		Assert.False(game.goTutorialLower.activeSelf);
	}

	[Fact]
	public void ThemeChangeRecoloursFoundLabels()
	{
		game.StartNewStoredGame(0, 0);
		DragWord(Level(0, 0).words[0]);

		game.currentColorTheme = game.colorThemes[1];
		// After this call the found label takes theme 1's found colour, while the unfound label
		// still has theme 0's letter colour.
		game.GrayOutCompletedWords();

		Assert.Equal(game.colorThemes[1].wordListLettersFound, scene.wordLabels[0].color);
		Assert.Equal(game.colorThemes[0].wordListLetters, scene.wordLabels[1].color);
	}
}
