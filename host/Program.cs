// The start: plays Unity's part for the main scene and turns typed commands into what the menus
// and the engine would do, printing the screen as text after each.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Printed in place of a frame and screen whenever a command is unknown, out of range, or fails
	/// to parse.
	/// </summary>
	private const string Help = "commands: categories | custom SIZE DIFFICULTY [hidden] | level C L | daily L | hard L | drag X1 Y1 X2 Y2 [X3 Y3 ...] | hint | find N | solve | tutorial | taptip | catname N | theme N | wait S | close | save | continue | pause | resume | quit";

	public static void Main(string[] args)
	{
		// The first argument names the save folder, and "save" is used without one; Build resets
		// the engine and wakes every object before anything else runs.
		MainScene scene = MainScene.Build(args.Length > 0 ? args[0] : "save");
		WWW.handler = ErrorLogServer.Receive;
		// Runs half a second of frames so each Start has run before the first screen is printed.
		Engine.Run(0.5f);
		Print(scene);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splitting with RemoveEmptyEntries drops runs of spaces, so a blank line gives no
			// words and is skipped.
			string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			// Quit ends the loop without echoing it or running another frame.
			if (words[0] == "quit")
			{
				break;
			}
			Console.WriteLine("> " + line);
			try
			{
				// False means an unknown command or an index out of range; help is printed and no
				// frame is advanced.
				if (!Run(scene, words))
				{
					Console.WriteLine(Help);
					continue;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				// A missing word, such as "level 2", throws IndexOutOfRangeException and a
				// non-number throws FormatException; both only print help, while any other
				// exception ends the program.
				Console.WriteLine(Help);
				continue;
			}
			// One frame at 1/30 s lets the command's effects settle before the screen is printed.
			Engine.Frame(1f / 30f);
			Print(scene);
		}
	}

	private static bool Run(MainScene scene, string[] words)
	{
		GameBehavior game = scene.gameBehavior;
		Savegame save = Globals.savegame;
		switch (words[0])
		{
		case "categories":
			// The printed number is the category's position in storedCategories.
			for (int i = 0; i < game.storedCategories.Count; ++i)
			{
				GameBehavior.StoredCategory category = game.storedCategories[i];
				Console.WriteLine(i + " " + Globals.textManager.GetText(category.categoryID, category.categoryID) + " type " + game.GetCategoryType(category.categoryHashID) + (game.CheckCategoryAvailability(category.categoryHashID) ? " available" : " locked"));
			}
			return true;
		case "custom":
			save.customGameSize = int.Parse(words[1]);
			save.customGameDifficulty = int.Parse(words[2]);
			// Only a fourth word of exactly "hidden" hides the word list; anything else shows it.
			save.GetSetHideAnswerWords = words.Length > 3 && words[3] == "hidden";
			// The size and difficulty go into the save before the gameplay screen is shown and the
			// custom game starts.
			ToGameplay();
			game.StartNewCustomGame();
			return true;
		case "level":
			ToGameplay();
			game.StartNewStoredGame(int.Parse(words[1]), int.Parse(words[2]));
			return true;
		case "daily":
			ToGameplay();
			game.StartNewStoredGame(-100, int.Parse(words[1]));
			return true;
		case "hard":
			ToGameplay();
			// -101 is the category number hard levels use, as in StoredLevelTimes.
			game.StartNewStoredGame(-101, int.Parse(words[1]));
			return true;
		case "drag":
			// The rest of the words become x, y pairs; "drag 0 0 3 3" presses at (0,0) and steps
			// diagonally through (1,1) and (2,2) to (3,3); a lone trailing number is ignored.
			scene.Drag(words.Skip(1).Select(int.Parse).ToArray());
			return true;
		case "hint":
			game.RevealRandomWord();
			save.savedGameplay.hintsUsed++;
			return true;
		case "find":
			int word = int.Parse(words[1]);
			// An index outside the hard word count returns false, so help is printed.
			if (word < 0 || word >= GameBehavior.NUM_OF_WORDS_HARD)
			{
				return false;
			}
			game.HighlightNotFoundWord(word);
			return true;
		case "solve":
			game.SolvePuzzle();
			return true;
		case "tutorial":
			game.TutorialStart();
			return true;
		case "taptip":
			game.ShowHardLevelTapTip();
			return true;
		case "catname":
			// The index is not checked here: one past the labels throws IndexOutOfRangeException,
			// which prints help.
			Console.WriteLine("category: " + game.GetCategoryNameForPuzzleWord(scene.wordLabels[int.Parse(words[1])]));
			return true;
		case "theme":
			int theme = int.Parse(words[1]);
			if (theme < 0 || theme >= game.colorThemes.Count)
			{
				return false;
			}
			save.optionsCurrentColorThemeId = theme;
			game.currentColorTheme = game.colorThemes[save.optionsCurrentColorThemeId];
			// Recolouring matters because Print marks a word as found only by its label's colour.
			game.GrayOutCompletedWords();
			return true;
		case "wait":
			// The invariant culture makes "0.5" parse the same on every system locale.
			Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			return true;
		case "close":
			scene.messageBox.Hide();
			game.HideFinishedWindow();
			return true;
		case "save":
			// Leaving the gameplay screen saves the puzzle in play; a finished one was cleared.
			if (!scene.menuGameplay.gameObject.activeSelf || game.foundWords == null || game.isPuzzleStateFinished)
			{
				Console.WriteLine("nothing to save");
				return true;
			}
			game.SavePuzzleGameplay();
			Globals.saveManager.Save(true);
			return true;
		case "continue":
			ToGameplay();
			game.ContinuePreviousGame();
			return true;
		case "pause":
		case "resume":
			// "pause" passes true and "resume" false.
			Engine.Pause(words[0] == "pause");
			return true;
		}
		return false;
	}

	private static void ToGameplay()
	{
		// Always switches from the main menu, which it hides, to gameplay, which it shows.
		Globals.menuAdminBehavior.StartTransition(MenuAdminBehavior.MenuType.Main, MenuAdminBehavior.MenuType.Gameplay);
	}

	private static void Print(MainScene scene)
	{
		GameBehavior game = scene.gameBehavior;
		foreach (string row in scene.BoardRows())
		{
			// Each row's letters are spaced apart, with lower case marking letters under a
			// highlighter.
			Console.WriteLine("  " + string.Join(" ", row.ToCharArray()));
		}
		for (int i = 0; i < scene.wordLabels.Length; ++i)
		{
			tk2dTextMesh label = scene.wordLabels[i];
			// Empty labels are skipped, so only the puzzle's words are listed.
			if (label.text.Length > 0)
			{
				// A word counts as found only when its label has exactly the theme's found colour.
				bool found = label.color == game.currentColorTheme.wordListLettersFound;
				Console.WriteLine("  " + i + (found ? " [x] " : " [ ] ") + label.text);
			}
		}
		// With minutes shown, 125 seconds prints as "2:05".
		Console.WriteLine("selected: " + game.textSelectedWord.text + "   time: " + KTimer.SecondsToClockString(scene.menuGameplay.GetTimerSeconds(), false, false, true, false) + "   stars: " + scene.admin.textStars.text);
		if (game.goTutorialUpper.activeSelf)
		{
			Console.WriteLine("[tutorial] " + game.textTutorialTextUpper.text);
		}
		if (game.goTutorialLower.activeSelf)
		{
			Console.WriteLine("[tutorial] " + game.textTutorialTextLower.text);
		}
		if (scene.messageBox.goWindow.activeSelf)
		{
			Console.WriteLine("[message] " + scene.messageBox.textMessage.text);
		}
		if (scene.menuGameplay.goFinishedWindow.activeSelf)
		{
			Console.WriteLine("[finished] time " + scene.menuGameplay.textFinishedTime.text + ", previous best " + scene.menuGameplay.textFinishedBestTime.text);
		}
	}
}
