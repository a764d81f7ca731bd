// The console host's part of Unity: it builds the objects that the main scene holds, with the
// fields the inspector would set, and passes input to them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainScene
{
	public GameBehavior gameBehavior;
	public MenuGameplay menuGameplay;
	public MessageBoxBehaviour messageBox;
	public AdminBehavior admin;
	public MenuAdminBehavior menuAdmin;
	public NorvitiaAdSystem adSystem;
	public NorvitiaExceptionHandler exceptionHandler;
	public tk2dTextMesh[] wordLabels = new tk2dTextMesh[GameBehavior.NUM_OF_WORDS_HARD];

	/// <summary>
	/// Starts the program afresh with the save under saveFolder. Objects wake as they are built;
	/// Start runs on the first frame.
	/// </summary>
	public static MainScene Build(string saveFolder)
	{
		Engine.Reset();
		Application.persistentDataPath = saveFolder;
		Globals.savegame = new Savegame();
		Globals.letterManager = new LetterManager();

		MainScene scene = new MainScene();
		Add<LoadAdminBehavior>("Load Admin", null);
		scene.exceptionHandler = Add<NorvitiaExceptionHandler>("Exception Handler", null);

		scene.admin = Add<AdminBehavior>("Admin", null);
		scene.admin.tkCamera = Add<tk2dCamera>("Camera", null);
		scene.admin.tkCamera.gameObject.AddComponent<Camera>();
		scene.admin.textStars = Add<tk2dTextMesh>("Stars", null);

		scene.menuAdmin = Add<MenuAdminBehavior>("Menu Admin", null);
		scene.menuAdmin.goTopMenu = new GameObject("Top Menu");
		scene.messageBox = Add<MessageBoxBehaviour>("Message Box", null);
		scene.messageBox.goWindow = new GameObject("Message Window");
		scene.messageBox.goWindow.transform.parent = scene.messageBox.transform;
		scene.messageBox.textMessage = Add<tk2dTextMesh>("Message", scene.messageBox.goWindow.transform);
		scene.messageBox.goWindow.SetActive(false);
		Add<GoalBehavior>("Goals", null);
		scene.adSystem = Add<NorvitiaAdSystem>("Ad System", null);
		Add<NorvitiaNetwork>("Network", null);

		Add<MenuMain>("Menu Main", null);
		Add<MenuPuzzles>("Menu Puzzles", null);
		Add<MenuHardPuzzles>("Menu Hard Puzzles", null);
		scene.menuGameplay = BuildMenuGameplay();
		scene.gameBehavior = BuildGameBehavior(scene);
		return scene;
	}

	private static MenuGameplay BuildMenuGameplay()
	{
		MenuGameplay menu = Add<MenuGameplay>("Menu Gameplay", null);
		menu.poolLetters = Add<LetterPool>("Pool Letters", menu.transform);

		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		LetterBehavior letter = Add<LetterBehavior>("Letter", prefabs.transform);
		letter.trans = letter.transform;
		letter.textLetter = Add<tk2dTextMesh>("Text", letter.transform);
		menu.prefabLetter = letter.transform;

		menu.goFinishedWindow = new GameObject("Finished Window");
		menu.goFinishedWindow.transform.parent = menu.transform;
		menu.textFinishedTime = Add<tk2dTextMesh>("Time", menu.goFinishedWindow.transform);
		menu.textFinishedBestTime = Add<tk2dTextMesh>("Best Time", menu.goFinishedWindow.transform);
		menu.goFinishedWindow.SetActive(false);
		return menu;
	}

	private static GameBehavior BuildGameBehavior(MainScene scene)
	{
		GameBehavior game = Add<GameBehavior>("Game", null);
		Transform board = scene.menuGameplay.transform;
		for (int i = 0; i < GameBehavior.NUM_OF_WORDS_HARD; ++i)
		{
			tk2dTextMesh label = Add<tk2dTextMesh>("Word " + (i + 1), board);
			label.gameObject.AddComponent<GuiAnchor>();
			typeof(GameBehavior).GetField("textPuzzleWord" + (i + 1)).SetValue(game, label);
			scene.wordLabels[i] = label;
		}
		game.anchorTextWord6ForTutorial = scene.wordLabels[5].GetComponent<GuiAnchor>();

		game.wordHighlighters = new tk2dSlicedSprite[GameBehavior.NUM_OF_WORDS_HARD];
		for (int i = 0; i < game.wordHighlighters.Length; ++i)
		{
			game.wordHighlighters[i] = Sprite("Word Highlighter " + (i + 1), board);
		}
		game.highlightImage = Sprite("Highlight", board);
		game.textSelectedWord = Add<tk2dTextMesh>("Selected Word", board);

		game.goTutorialUpper = new GameObject("Tutorial Upper");
		game.goTutorialUpper.transform.parent = board;
		game.transTutorialArrowUpper = new GameObject("Arrow").transform;
		game.transTutorialArrowUpper.parent = game.goTutorialUpper.transform;
		game.textTutorialTextUpper = Add<tk2dTextMesh>("Text", game.goTutorialUpper.transform);
		game.transTutorialTextUpper = game.textTutorialTextUpper.transform;
		game.spriteTutorialTextBackgroundUpper = Sprite("Background", game.transTutorialTextUpper);
		game.goTutorialUpper.SetActive(false);

		game.goTutorialLower = new GameObject("Tutorial Lower");
		game.goTutorialLower.transform.parent = board;
		game.anchorTutorialArrowLower = Add<GuiAnchor>("Arrow", game.goTutorialLower.transform);
		game.transTutorialArrowLower = game.anchorTutorialArrowLower.transform;
		game.textTutorialTextLower = Add<tk2dTextMesh>("Text", game.goTutorialLower.transform);
		game.transTutorialTextLower = game.textTutorialTextLower.transform;
		game.anchorTutorialTextLower = game.textTutorialTextLower.gameObject.AddComponent<GuiAnchor>();
		game.spriteTutorialTextBackgroundLower = Sprite("Background", game.transTutorialTextLower);
		game.goTutorialLower.SetActive(false);

		game.spriteFadeBackground = Sprite("Fade", board);
		game.spriteFadeBackground.color = new Color(0, 0, 0, 0);
		game.spriteFadeBackground.gameObject.SetActive(false);
		game.goHiddenWordsFinishBonus = new GameObject("Hidden Words Bonus");
		game.goHiddenWordsFinishBonus.transform.parent = scene.menuGameplay.goFinishedWindow.transform;
		game.transFinishedWindow = scene.menuGameplay.goFinishedWindow.transform;
		return game;
	}

	private static T Add<T>(string name, Transform parent) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	private static tk2dSlicedSprite Sprite(string name, Transform parent)
	{
		tk2dSlicedSprite sprite = Add<tk2dSlicedSprite>(name, parent);
		sprite.dimensions = new Vector2(LetterManager.TILE_SIZE, 50f);
		return sprite;
	}

	/// <summary>
	/// The letter at a cell, or null off the board or outside the board in play.
	/// </summary>
	public LetterBehavior LetterAt(int x, int y)
	{
		if (x < 0 || y < 0 || x >= GameBehavior.PUZZLE_WIDTH_MEDIUM || y >= GameBehavior.PUZZLE_HEIGHT_MEDIUM)
		{
			return null;
		}
		LetterBehavior letter = Globals.letterManager.letters[x, y];
		return letter != null && letter.gameObject.activeInHierarchy ? letter : null;
	}

	/// <summary>
	/// Presses the button on the first cell (x, y pairs), moves the pointer cell by cell through each
	/// next one and releases it, a frame after each step. Cells off the board are points beyond its edge.
	/// </summary>
	public void Drag(params int[] cells)
	{
		Input.mouseButtons[0] = true;
		int x = cells[0];
		int y = cells[1];
		LetterBehavior current = PointAt(x, y, null, "OnMouseDown");
		Engine.Frame(1f / 30f);
		for (int i = 2; i + 1 < cells.Length; i += 2)
		{
			while (x != cells[i] || y != cells[i + 1])
			{
				x += Math.Sign(cells[i] - x);
				y += Math.Sign(cells[i + 1] - y);
				current = PointAt(x, y, current, "OnMouseEnter");
				Engine.Frame(1f / 30f);
			}
		}

		Input.mouseButtons[0] = false;
		Engine.Frame(1f / 30f);
	}

	private LetterBehavior PointAt(int x, int y, LetterBehavior previous, string message)
	{
		if (previous != null)
		{
			previous.gameObject.SendMessage("OnMouseExit");
		}
		Vector3 origin = Globals.letterManager.letters[0, 0].trans.position;
		Input.mousePosition = origin + new Vector3(x * LetterManager.TILE_SIZE, -y * LetterManager.TILE_SIZE, 0);
		LetterBehavior letter = LetterAt(x, y);
		if (letter != null)
		{
			letter.gameObject.SendMessage(message);
		}
		return letter;
	}

	/// <summary>
	/// The board in play as rows of letters, row 0 at the top, a letter under a shown word
	/// highlighter in lower case; empty before the first puzzle.
	/// </summary>
	public List<string> BoardRows()
	{
		List<string> rows = new List<string>();
		for (int y = 0; LetterAt(0, y) != null && LetterAt(0, y).textLetter.text.Length > 0; ++y)
		{
			string row = string.Empty;
			for (int x = 0; LetterAt(x, y) != null; ++x)
			{
				string text = LetterAt(x, y).textLetter.text;
				row += Highlighted(LetterAt(x, y)) ? text.ToLower() : text;
			}
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// Whether the letter lies under a shown word highlighter: its position, taken relative to the
	/// highlighter's and turned back by the highlighter's rotation, is within half its dimensions.
	/// </summary>
	private bool Highlighted(LetterBehavior letter)
	{
		foreach (tk2dSlicedSprite highlighter in gameBehavior.wordHighlighters)
		{
			if (!highlighter.gameObject.activeSelf)
			{
				continue;
			}
			Vector3 offset = letter.trans.position - highlighter.transform.position;
			double angle = highlighter.transform.eulerAngles.z * Math.PI / 180;
			double along = offset.x * Math.Cos(angle) + offset.y * Math.Sin(angle);
			double across = offset.y * Math.Cos(angle) - offset.x * Math.Sin(angle);
			if (Math.Abs(along) <= highlighter.dimensions.x / 2 && Math.Abs(across) <= highlighter.dimensions.y / 2)
			{
				return true;
			}
		}
		return false;
	}
}
