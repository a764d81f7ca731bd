using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the program through the host's scene builder, on a save folder of the test's own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "wordsearch-test-" + Guid.NewGuid());
	protected MainScene scene;

	protected GameBehavior game
	{
		get { return scene.gameBehavior; }
	}

	protected GameTest()
	{
		Restart();
	}

	/// <summary>
	/// Starts the program again on the same save and runs its first frame.
	/// </summary>
	protected void Restart()
	{
		scene = MainScene.Build(saveFolder);
		Engine.Frame(1f / 30f);
	}

	public virtual void Dispose()
	{
		if (Directory.Exists(saveFolder))
		{
			Directory.Delete(saveFolder, true);
		}
	}

	protected List<string> Labels()
	{
		return scene.wordLabels.Select(label => label.text).Where(text => text.Length > 0).ToList();
	}

	protected bool IsFound(int label)
	{
		return scene.wordLabels[label].color == game.currentColorTheme.wordListLettersFound;
	}

	protected GameBehavior.StoredPuzzle Level(int category, int level)
	{
		return game.storedCategories[category].levels[level];
	}

	protected void DragWord(GameBehavior.WordPlacement word)
	{
		scene.Drag(word.startx, word.starty, word.endx, word.endy);
	}

	protected void StartCustom(int size, int difficulty, bool hidden = false)
	{
		Globals.savegame.customGameSize = size;
		Globals.savegame.customGameDifficulty = difficulty;
		Globals.savegame.GetSetHideAnswerWords = hidden;
		game.StartNewCustomGame();
	}

	/// <summary>
	/// Every (dx, dy) in which the word can be read on the board from some cell.
	/// </summary>
	protected List<Tuple<int, int>> Directions(string word)
	{
		List<string> rows = scene.BoardRows();
		List<Tuple<int, int>> found = new List<Tuple<int, int>>();
		for (int dx = -1; dx <= 1; ++dx)
		{
			for (int dy = -1; dy <= 1; ++dy)
			{
				if ((dx != 0 || dy != 0) && Enumerable.Range(0, rows.Count).Any(y => Enumerable.Range(0, rows[y].Length).Any(x => ReadsAt(rows, word, x, y, dx, dy))))
				{
					found.Add(Tuple.Create(dx, dy));
				}
			}
		}
		return found;
	}

	protected static bool ReadsAt(List<string> rows, string word, int x, int y, int dx, int dy)
	{
		for (int i = 0; i < word.Length; ++i, x += dx, y += dy)
		{
			if (y < 0 || y >= rows.Count || x < 0 || x >= rows[y].Length || rows[y][x] != word[i])
			{
				return false;
			}
		}
		return true;
	}
}
