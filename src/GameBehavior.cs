/*
 * Runs the word-search game: at start it loads custom word sets and stored levels from text files,
 * then builds a board either from a stored level or by randomly placing drawn words. It turns
 * pointer drags over letter tiles into straight or diagonal selections, checks them against the
 * placed words and draws highlighters; on completion it awards stars, records times and shows the
 * finish window. The board lives in currentPuzzle.letterBehaviors, the answer list in
 * wordPlacement and the player's progress in foundWords, and most methods read and write these
 * three together with the drag fields. A game begins through StartNewCustomGame,
 * StartNewStoredGame or ContinuePreviousGame, and each of these must run
 * InitLetterBehaviorsFirstTime and SetupLetters before any placement or highlighter code. Progress
 * is serialised into comma-separated save strings by SavePuzzleGameplay and read back when a game
 * is continued.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using DG.Tweening;
using Norvitia;

/// <summary>
/// Awake registers this instance as Globals.gameBehavior, and several methods reach their own
/// fields through that global rather than through this, so they always act on whichever instance
/// registered last.
/// </summary>
public class GameBehavior : NorvitiaMonoBehaviour
{
	/// <summary>
	/// One level as read by ReadAllLevels. letters is the board's text lines concatenated in file
	/// order, which InitStoredLevelGame lays out row by row on an 11 by 11 grid. words holds 9
	/// placements, or 27 for hard levels, each with grid end points.
	/// </summary>
	public class StoredPuzzle
	{
		public string letters;
		public WordPlacement[] words;
	}
	
    /// <summary>
    /// A group of stored levels under one header of a levels file. categoryHashID is looked up in
    /// categoryIDsAll only for normal categories; the daily and hard groups keep the default 0.
    /// </summary>
    public class StoredCategory
    {
		public string categoryID;
		public int categoryHashID;
		public CategoryItemBehavior itemBehavior;
        /// <summary>
        /// Filled in file order by ReadAllLevels; the position of a level in this list is the level
        /// id that StartNewStoredGame and the saved times use.
        /// </summary>
        public List<StoredPuzzle> levels= new List<StoredPuzzle>();
    }
	
	/// <summary>
	/// One word group from the custom words file: nameID is "PZ " plus the bracketed header, words
	/// holds only the lines of 4 to 11 characters, and enabledInCustom comes from the saved
	/// category bitset and filters GetRandomWordCategory.
	/// </summary>
	public class PuzzleSet
	{
		public string nameID;
		public List<string> words;
		public bool enabledInCustom = true;
	}
	
	/// <summary>
	/// Names a drawn word by its index inside its set; because two sets can have a word at the same
	/// index, AllWordsInPuzzleValid compares both the id and the set reference.
	/// </summary>
	public class UsedWord
	{
		public int wordid;
		public PuzzleSet puzzleSet;
		
		public UsedWord(int id, PuzzleSet ps)
		{
			wordid = id;
			puzzleSet = ps;
		}
	}
	
	/// <summary>
	/// A full palette built in Start; textID is a text key for the theme's display name.
	/// </summary>
	public struct ColorTheme
	{
		public string textID;
		public Color background;
		public Color letters;
		public Color selectedWordBackground;
		public Color selectedWord;
		public Color wordList;
		public Color wordListLetters;
		public Color wordListLettersFound;
		public Color highlighter;
		public Color highlighterSelected;
		public Color highlighterCorrectFlash;
		public Color highlightersOnFinished;
		public Color buttons;
	}
	
	/// <summary>
	/// Size and layout of the board in play. SetCurrentCustomPuzzleConstValues or
	/// InitStoredLevelGame fill the numbers, and SetupLetters builds letterBehaviors from them, so
	/// the numbers must be set first.
	/// </summary>
	public struct CurrentPuzzle
	{
		public int numWords;
		public int puzzleWidth;
		public int puzzleHeight;
		public int maxWordLength;
		public int minWordLength;
		public float tileWidth;
		public float tileHeight;
		public float boardStartx;
		public float boardStarty;
		public bool showAnswerWords;
		/// <summary>
		/// Indexed [x, y]; the references come from the letter manager's grid and cover only the
		/// active width and height.
		/// </summary>
		public LetterBehavior[,] letterBehaviors;
	}
	
	/// <summary>
	/// One entry of foundWords. index is the wordPlacement position of the matched word, with -1
	/// marking an empty slot; reverse is true when the selection matched the word read backwards;
	/// the positions are grid coordinates ordered top-to-bottom and left-to-right by
	/// CheckCorrectWord.
	/// </summary>
	public struct FoundWord
	{
		public string word;
		public bool reverse;
		public int index;
		public Vector2 startPos;
		public Vector2 endPos;
	}

    /// <summary>
    /// One answer word on the board: grid coordinates of its first and last letters, the word, and
    /// the text mesh showing it in the word list.
    /// </summary>
    public struct WordPlacement
    {
        public int startx;
        public int starty;
        public int endx;
        public int endy;
		public string word;
		/// <summary>
		/// For custom games this indexes puzzleSets; for stored games it holds the category id
		/// passed to InitStoredLevelGame, which is -100 for daily and -101 for hard levels.
		/// </summary>
		public int categoryIndex;
		public tk2dTextMesh textRef;
    }

	/// <summary>
	/// The 11 by 11 board serves both large custom games and every stored level;
	/// InitLetterBehaviorsFirstTime spawns exactly these many tiles, 121 in all.
	/// </summary>
	public const int PUZZLE_WIDTH_MEDIUM = 11;
	public const int PUZZLE_HEIGHT_MEDIUM = 11;
	public const int MIN_WORD_LENGTH_MEDIUM = 4;
	public const float TILE_WIDTH_MEDIUM = 58;
	public const float TILE_HEIGHT_MEDIUM = 58;
	public const int NUM_OF_WORDS_MEDIUM = 9;
	/// <summary>
	/// Equals the number of word-list meshes, textPuzzleWord1 to textPuzzleWord27, and the number
	/// of highlighters SetupLetters expects in wordHighlighters.
	/// </summary>
	public const int NUM_OF_WORDS_HARD = 27;
	public const int NUM_LEVELS_IN_CATEGORY = 5;
	/// <summary>
	/// Upper bound on how many levels ReadAllLevels reads for the daily group.
	/// </summary>
	public const int NUM_LEVELS_IN_DAILY = 180;
	/// <summary>
	/// -1 is read as no limit: ReadAllLevels replaces it with 100000 and then stops at the end of
	/// the file.
	/// </summary>
	public const int NUM_LEVELS_IN_HARD = -1;
	public int NUM_OF_WORDS_CURRENT_PUZZLE
	{
		// Hard levels are the category id -101 and use 27 words; every other game uses 9 here,
		// though small custom games set their own count of 6 in currentPuzzle.numWords.
		get { return IsHardLevel() ? NUM_OF_WORDS_HARD : NUM_OF_WORDS_MEDIUM; }
	}
	
	/// <summary>
	/// Equal to the board width, so a word of maximum length fills a whole row or column.
	/// </summary>
	public const int MAX_WORD_LENGTH_MEDIUM = 11;
	
	/// <summary>
	/// Small custom board: only the top-left 8 by 8 of the 121 spawned tiles stay visible, as
	/// FinishNewGameSetup arranges.
	/// </summary>
	public const int PUZZLE_WIDTH_SMALL = 8;
	public const int PUZZLE_HEIGHT_SMALL = 8;
	public const int MAX_WORD_LENGTH_SMALL = 8;
	public const int MIN_WORD_LENGTH_SMALL = 4;
    public const float TILE_WIDTH_SMALL = 58;
	public const float TILE_HEIGHT_SMALL = 58;
    public const int NUM_OF_WORDS_SMALL = 6;

	/// <summary>
	/// After this many draws are rejected for being recently used within one custom-game start,
	/// AllWordsInPuzzleValid stops rejecting them, so small word pools cannot stall generation.
	/// </summary>
	private const int ExcludedUsedCustomWordsLimit = 100;

	/// <summary>
	/// Tutorial progress: TutorialStart sets 2, the first found word moves it to 3, then further
	/// found words step it to 4, 5 and 6, and the next pointer release at 6 hides the tutorial and
	/// sets 0.
	/// </summary>
	public int showTutorial = 1;
	
	[HideInInspector()]
	public Dictionary<string, int> categoryIDsAll = new Dictionary<string, int>();
	
	[HideInInspector()]
	public Dictionary<string, int> categoryIDsFree = new Dictionary<string, int>();
	
	[HideInInspector()]
	public Dictionary<string, int> categoryIDsPack1 = new Dictionary<string, int>();
	
	[HideInInspector()]
	public Dictionary<string, int> categoryIDsPack2 = new Dictionary<string, int>();
	
	[HideInInspector()]
	public Dictionary<string, int> categoryIDsAddon = new Dictionary<string, int>();
	
	[HideInInspector()]
	public Dictionary<string, int> categoryIDsRate = new Dictionary<string, int>();
	
	[HideInInspector()]
	public List<PuzzleSet> puzzleSets = new List<PuzzleSet>();
	
	[HideInInspector()]
	public int currentPuzzleCategoryId = -1;
	
	[HideInInspector()]
	public int currentPuzzleLevelId = -1;

    public Transform transPoolLetters;
	
	/// <summary>
	/// Word-list slots. Each generation or load binds wordPlacement entry i to textPuzzleWord(i+1)
	/// before FinishNewGameSetup sorts wordPlacement; after the sort each entry keeps its own mesh,
	/// so the list on screen stays in draw or file order rather than sorted order.
	/// </summary>
	public tk2dTextMesh textPuzzleWord1;
	public tk2dTextMesh textPuzzleWord2;
	public tk2dTextMesh textPuzzleWord3;
	public tk2dTextMesh textPuzzleWord4;
	public tk2dTextMesh textPuzzleWord5;
	public tk2dTextMesh textPuzzleWord6;
	public tk2dTextMesh textPuzzleWord7;
	public tk2dTextMesh textPuzzleWord8;
	public tk2dTextMesh textPuzzleWord9;
	public tk2dTextMesh textPuzzleWord10;
	public tk2dTextMesh textPuzzleWord11;
	public tk2dTextMesh textPuzzleWord12;
	public tk2dTextMesh textPuzzleWord13;
	public tk2dTextMesh textPuzzleWord14;
	public tk2dTextMesh textPuzzleWord15;
	public tk2dTextMesh textPuzzleWord16;
	public tk2dTextMesh textPuzzleWord17;
	public tk2dTextMesh textPuzzleWord18;
	public tk2dTextMesh textPuzzleWord19;
	public tk2dTextMesh textPuzzleWord20;
	public tk2dTextMesh textPuzzleWord21;
	public tk2dTextMesh textPuzzleWord22;
	public tk2dTextMesh textPuzzleWord23;
	public tk2dTextMesh textPuzzleWord24;
	public tk2dTextMesh textPuzzleWord25;
	public tk2dTextMesh textPuzzleWord26;
	public tk2dTextMesh textPuzzleWord27;

	/// <summary>
	/// Upper tutorial message and arrow, placed next to the sixth word on the board by
	/// TutorialStart.
	/// </summary>
	public GameObject goTutorialUpper;
	public Transform transTutorialArrowUpper;
	public Transform transTutorialTextUpper;
	public tk2dTextMesh textTutorialTextUpper;
	public tk2dSlicedSprite spriteTutorialTextBackgroundUpper;
	
	/// <summary>
	/// Lower tutorial message and arrow, anchored relative to the sixth word-list slot by the
	/// second and third tutorial steps.
	/// </summary>
	public GameObject goTutorialLower;
	public Transform transTutorialArrowLower;
	public Transform transTutorialTextLower;
	public tk2dTextMesh textTutorialTextLower;
	public tk2dSlicedSprite spriteTutorialTextBackgroundLower;
	public GuiAnchor anchorTutorialTextLower;
	public GuiAnchor anchorTutorialArrowLower;
	public GuiAnchor anchorTextWord6ForTutorial;

	public tk2dSlicedSprite spriteFadeBackground;
	
	public GameObject goHiddenWordsFinishBonus;

	public Transform transFinishedWindow;

	/// <summary>
	/// The live highlighter that follows the drag; found words get their own sprites from
	/// wordHighlighters instead.
	/// </summary>
	public tk2dSlicedSprite highlightImage;
	/// <summary>
	/// A non-null value means a drag is in progress; pointer handlers set it on the first touched
	/// tile and Update clears it on release.
	/// </summary>
	private LetterBehavior dragStartLetter;
	private LetterBehavior dragCurrentLetter;
	/// <summary>
	/// (-1, -1) means no drag; CurrentSelectedWord tests for it. Some paths reset to Vector2.zero
	/// instead, and there dragStartLetter being null is what ends the drag.
	/// </summary>
	private Vector2 dragStart = -Vector2.one;
	private Vector2 dragCurrent = -Vector2.one;
	/// <summary>
	/// The tile currently under the pointer; when it is null during a drag, Update searches the
	/// board edge for the nearest tile instead.
	/// </summary>
	private LetterBehavior currentMarkedLetterBehavior;
	/// <summary>
	/// Candidate selection written by CurrentSelectedWord and checked when the pointer is released;
	/// CheckCorrectWord also copies its positions into every new FoundWord.
	/// </summary>
	private FoundWord currentFoundWord = new FoundWord();
	
	public tk2dTextMesh textSelectedWord;
	/// <summary>
	/// One sprite per found word, taken in order by the first inactive one; it must hold at least
	/// 27 entries for hard levels.
	/// </summary>
	public tk2dSlicedSprite[] wordHighlighters;
	/// <summary>
	/// Order matters: the saved theme id indexes this list, which Start fills as COLORS, SHADOW,
	/// LIGHT, WHITE, DARK, RED.
	/// </summary>
	public List<ColorTheme> colorThemes = new List<ColorTheme>();
	
	[HideInInspector()]
	public List<StoredCategory> storedCategories = new List<StoredCategory>();
	
	[HideInInspector()]
	public StoredCategory storedCategoryDailyPuzzles = new StoredCategory();
	
	[HideInInspector()]
	public StoredCategory storedHardLevels = new StoredCategory();
	
    /// <summary>
    /// The word set draws come from; for custom games GetRandomWordCategory replaces it before
    /// every single draw.
    /// </summary>
    private PuzzleSet currentPuzzleCollection;
    private WordPlacement[] wordPlacement;
    /// <summary>
    /// Counts full regenerations within InitNewGameLetters and is not reset there;
    /// StartNewCustomGame resets it, and past 20 generation throws.
    /// </summary>
    private int recursiveCounter;
    /// <summary>
    /// Mixed into the seed when pre-generating, and grows by the frame count each time so that
    /// repeated calls in the same tick get different seeds.
    /// </summary>
    private int preGenerationCounter = 100;
    /// <summary>
    /// Guards InitLetterBehaviorsFirstTime so the 121 tiles are spawned only once per scene.
    /// </summary>
    private bool hasInitLetterBehaviors;
	private CurrentPuzzle currentPuzzle;
	/// <summary>
	/// Colour tween on the live highlighter; Update kills it on release so the colour reset there
	/// is not overwritten.
	/// </summary>
	private Sequence markerSeq;
	/// <summary>
	/// Rejections of recently used words in the current custom-game start; compared against
	/// ExcludedUsedCustomWordsLimit.
	/// </summary>
	private int excludedUsedCustomWordsCounter;
	
	[HideInInspector()]
	public ColorTheme currentColorTheme;

    public bool isShowingAnswerWords
    {
        get { return currentPuzzle.showAnswerWords; }
    }

    public bool isPuzzleStateFinished
    {
        // Set false by FinishNewGameSetup and true in FinishedPuzzleStage2 after its waits; while
        // true, pointer input and Update are ignored.
        get;
        private set;
    }

    public bool isSmallGame
    {
        get
        {
            // True only for custom games of size 0, the 8 by 8 board with six words.
            return Globals.gameBehavior.isCustomGame && Globals.savegame.customGameSize == 0;
        }
    }
	
	public FoundWord[] foundWords
	{
		// Sized to currentPuzzle.numWords by SetupLetters with every index set to -1.
		// CheckCorrectWord and RestoreFoundWords fill it from the front, so the found words always
		// form a prefix, which RevealRandomWord relies on.
		get;
		private set;
	}
	
	public bool isCustomGame
	{
		get;
		private set;
	}
	
	public bool isDailyPuzzle
	{
		// -100 is the category id reserved for the daily puzzle.
		get { return currentPuzzleCategoryId == -100; }
	}
	
	/// <summary>
	/// The looping pulse started by TutorialStart; TutorialShowSecondMessage kills it.
	/// </summary>
	Sequence tutorialSequence;

    #region Init and setup

    private void Awake()
    {
        // Registering the global here, before any Start runs, lets other objects and this class's
        // own Start reach it; SetCategoryIDs must fill categoryIDsAll before Start reads the
        // levels file.
        Globals.gameBehavior = this;
        SetCategoryIDs();
    }

    private void SetCategoryIDs()
    {
        // Dictionary.Add throws on a repeated key, so each name ID appears once per map; a
        // category can sit in several maps, and the subset maps decide its type and lock state.
        categoryIDsAll.Add("PZ ANIMALS", -374097912);
        categoryIDsAll.Add("PZ ANIMALS2", 1133847590);
        categoryIDsAll.Add("PZ ASTROLOGY", 52480627);
        categoryIDsAll.Add("PZ BAKING", 1132739854);
        categoryIDsAll.Add("PZ BATHROOM", -1504495137);
        categoryIDsAll.Add("PZ BIRD", -816387951);
        categoryIDsAll.Add("PZ BIRTHDAY", -796182706);
        categoryIDsAll.Add("PZ BUSINESSWORLD", -1336885319);
        categoryIDsAll.Add("PZ CAMPING", -1542341288);
        categoryIDsAll.Add("PZ CARNIVAL", -271212122);
        categoryIDsAll.Add("PZ CHRISTMAS", 330837387);
        categoryIDsAll.Add("PZ CITIES", -1784668655);
        categoryIDsAll.Add("PZ COLORS", -186026153);
        categoryIDsAll.Add("PZ COLORS2", -1785414123);
        categoryIDsAll.Add("PZ COMPOSERS", -1211902616);
        categoryIDsAll.Add("PZ COOKIES", -1212703602);
        categoryIDsAll.Add("PZ COUNTRIES", -1898242499);
        categoryIDsAll.Add("PZ CRYPTIDS", -416195436);
        categoryIDsAll.Add("PZ DANCE", -40877455);
        categoryIDsAll.Add("PZ DOGS", -2005206680);
        categoryIDsAll.Add("PZ EXTINCT", 892386656);
        categoryIDsAll.Add("PZ FARMING", -1925392615);
        categoryIDsAll.Add("PZ FLOWERS", -2016364368);
        categoryIDsAll.Add("PZ FOOD", 84829118);
        categoryIDsAll.Add("PZ FURNITURE", 1105213727);
        categoryIDsAll.Add("PZ GAMECHARACTERS", 144132027);
        categoryIDsAll.Add("PZ GODS", -2010403909);
        categoryIDsAll.Add("PZ GREEK", 2127723881);
        categoryIDsAll.Add("PZ GREENFOOD", 677749019);
        categoryIDsAll.Add("PZ HATSANDACCESSORIES", 471885250);
        categoryIDsAll.Add("PZ INSECTS", 584508072);
        categoryIDsAll.Add("PZ ISLANDS", -1847433771);
        categoryIDsAll.Add("PZ ITEMS", 319031216);
        categoryIDsAll.Add("PZ KITCHEN", -941824985);
        categoryIDsAll.Add("PZ LEADERS", -176925598);
        categoryIDsAll.Add("PZ MAIL", 1689613503);
        categoryIDsAll.Add("PZ MILITARY", 592984022);
        categoryIDsAll.Add("PZ MOUNTAINS", 864084344);
        categoryIDsAll.Add("PZ MOVIECHARACTERS", 51439611);
        categoryIDsAll.Add("PZ MOVIES", 260121507);
        categoryIDsAll.Add("PZ MUSICALINSTRUMENTS", 555862739);
        categoryIDsAll.Add("PZ MUSICARTISTS", -435183457);
        categoryIDsAll.Add("PZ MYTHICAL", 105383816);
        categoryIDsAll.Add("PZ OCCUPATIONS", -305870306);
        categoryIDsAll.Add("PZ OCEAN", -485627041);
        categoryIDsAll.Add("PZ ONTHEROAD", -894546895);
        categoryIDsAll.Add("PZ PAINTERS", 1387204775);
        categoryIDsAll.Add("PZ PIRATES", 704231958);
        categoryIDsAll.Add("PZ POLITICS", -639497686);
        categoryIDsAll.Add("PZ POSITIVEWORDS", -136613434);
        categoryIDsAll.Add("PZ PRESIDENTS", 473392480);
        categoryIDsAll.Add("PZ ROYALTY", 323116814);
        categoryIDsAll.Add("PZ SCHOOL", 1569716098);
        categoryIDsAll.Add("PZ SEASONS", -579561687);
        categoryIDsAll.Add("PZ SPORTS1", 113589937);
        categoryIDsAll.Add("PZ SPORTS2", 218464040);
        categoryIDsAll.Add("PZ STARRYHEAVEN", 993871110);
        categoryIDsAll.Add("PZ TASTES", 456269051);
        categoryIDsAll.Add("PZ TECHNOLOGY", -1009571627);
        categoryIDsAll.Add("PZ TELEVISION", 1205816712);
        categoryIDsAll.Add("PZ THINKERS", 115541729);
        categoryIDsAll.Add("PZ TOOLS", 1266487485);
        categoryIDsAll.Add("PZ USSTATES", 917524813);
        categoryIDsAll.Add("PZ VACATION", 588328366);
        categoryIDsAll.Add("PZ VEHICLES", -1897538156);
        categoryIDsAll.Add("PZ VIRTUES", 148190028);
        categoryIDsAll.Add("PZ WAR", -94268679);
        categoryIDsAll.Add("PZ WARMWORDS", 106708450);
        categoryIDsAll.Add("PZ WEATHER_CLIMATE", 606489593);
        categoryIDsAll.Add("PZ WINTER", 134077135);
        categoryIDsAll.Add("PZ WRITERS", -1502124637);
        categoryIDsAll.Add("PZ CONSTELLATIONS", -1310943775);
        categoryIDsAll.Add("PZ METALSELEMENTS", -548277933);
        categoryIDsAll.Add("PZ WORDS_F", -487793);
        categoryIDsAll.Add("PZ WORDS_Q", -65657793);
        categoryIDsAll.Add("PZ WORDS_M", -4846193);
        categoryIDsAll.Add("PZ WORDS_E", -131793);
        categoryIDsAll.Add("PZ WORDS_W", -963293);
        categoryIDsAll.Add("PZ WORDS_K", 15875793);
        categoryIDsAll.Add("PZ WORDS_START_END_SAME", -9566193);
        categoryIDsAll.Add("PZ WORDS_END_EE", 1956597793);
        categoryIDsAll.Add("PZ WORDS_END_FF", 1517793);
        categoryIDsAll.Add("PZ WORDS_END_X", 537112593);
        categoryIDsAll.Add("PZ NUMBERWORDS", -4585377);
        categoryIDsAll.Add("PZ VIDEOGAMES", -999344633);
        categoryIDsAll.Add("PZ BRANDS", 42445793);
        categoryIDsAll.Add("PZ TECHCOMPANIES", 4533453);
        categoryIDsAll.Add("PZ CARMAKERS", 855772897);
        
        // Subset maps follow. A hash in none of them is type 0 and is never locked by
        // CheckCategoryAvailability.
        categoryIDsFree.Add("PZ ANIMALS", -374097912);
        categoryIDsFree.Add("PZ ASTROLOGY", 52480627);
        categoryIDsFree.Add("PZ BAKING", 1132739854);
        categoryIDsFree.Add("PZ CAMPING", -1542341288);
        categoryIDsFree.Add("PZ CARNIVAL", -271212122);
        categoryIDsFree.Add("PZ CITIES", -1784668655);
        categoryIDsFree.Add("PZ COLORS", -186026153);
        categoryIDsFree.Add("PZ DANCE", -40877455);
        categoryIDsFree.Add("PZ DOGS", -2005206680);
        categoryIDsFree.Add("PZ FARMING", -1925392615);
        categoryIDsFree.Add("PZ FLOWERS", -2016364368);
        categoryIDsFree.Add("PZ FOOD", 84829118);
        categoryIDsFree.Add("PZ FURNITURE", 1105213727);
        categoryIDsFree.Add("PZ GREEK", 2127723881);
        categoryIDsFree.Add("PZ GREENFOOD", 677749019);
        categoryIDsFree.Add("PZ KITCHEN", -941824985);
        categoryIDsFree.Add("PZ LEADERS", -176925598);
        categoryIDsFree.Add("PZ MOVIECHARACTERS", 51439611);
        categoryIDsFree.Add("PZ MUSICARTISTS", -435183457);
        categoryIDsFree.Add("PZ OCEAN", -485627041);
        categoryIDsFree.Add("PZ ONTHEROAD", -894546895);
        categoryIDsFree.Add("PZ PIRATES", 704231958);
        categoryIDsFree.Add("PZ SCHOOL", 1569716098);
        categoryIDsFree.Add("PZ SPORTS1", 113589937);
        categoryIDsFree.Add("PZ TELEVISION", 1205816712);
        categoryIDsFree.Add("PZ TOOLS", 1266487485);
        categoryIDsFree.Add("PZ USSTATES", 917524813);
        categoryIDsFree.Add("PZ VACATION", 588328366);
        categoryIDsFree.Add("PZ VIRTUES", 148190028);
        categoryIDsFree.Add("PZ WARMWORDS", 106708450);
        categoryIDsFree.Add("PZ WORDS_F", -487793);
        categoryIDsFree.Add("PZ WORDS_Q", -65657793);
        categoryIDsFree.Add("PZ WORDS_END_X", 537112593);
        categoryIDsFree.Add("PZ BRANDS", 42445793);
        categoryIDsFree.Add("PZ WORDS_START_END_SAME", -9566193);
        categoryIDsFree.Add("PZ CARMAKERS", 855772897);
        categoryIDsFree.Add("PZ MOVIES", 260121507);
        categoryIDsFree.Add("PZ TASTES", 456269051);
        categoryIDsFree.Add("PZ VEHICLES", -1897538156);
        categoryIDsFree.Add("PZ PAINTERS", 1387204775);
        categoryIDsFree.Add("PZ COUNTRIES", -1898242499);

        categoryIDsPack1.Add("PZ INSECTS", 584508072);
        categoryIDsPack1.Add("PZ BATHROOM", -1504495137);
        categoryIDsPack1.Add("PZ BUSINESSWORLD", -1336885319);
        categoryIDsPack1.Add("PZ WORDS_M", -4846193);
        categoryIDsPack1.Add("PZ COLORS2", -1785414123);
        categoryIDsPack1.Add("PZ COMPOSERS", -1211902616);
        categoryIDsPack1.Add("PZ EXTINCT", 892386656);
        categoryIDsPack1.Add("PZ GAMECHARACTERS", 144132027);
        categoryIDsPack1.Add("PZ GODS", -2010403909);
        categoryIDsPack1.Add("PZ METALSELEMENTS", -548277933);
        categoryIDsPack1.Add("PZ MILITARY", 592984022);
        categoryIDsPack1.Add("PZ MOUNTAINS", 864084344);
        categoryIDsPack1.Add("PZ WRITERS", -1502124637);
        categoryIDsPack1.Add("PZ STARRYHEAVEN", 993871110);
        categoryIDsPack1.Add("PZ WEATHER_CLIMATE", 606489593);

        categoryIDsPack2.Add("PZ CRYPTIDS", -416195436);
        categoryIDsPack2.Add("PZ WORDS_E", -131793);
        categoryIDsPack2.Add("PZ ISLANDS", -1847433771);
        categoryIDsPack2.Add("PZ ITEMS", 319031216);
        categoryIDsPack2.Add("PZ MAIL", 1689613503);
        categoryIDsPack2.Add("PZ BIRTHDAY", -796182706);
        categoryIDsPack2.Add("PZ CONSTELLATIONS", -1310943775);
        categoryIDsPack2.Add("PZ THINKERS", 115541729);
        categoryIDsPack2.Add("PZ WAR", -94268679);
        categoryIDsPack2.Add("PZ POLITICS", -639497686);
        categoryIDsPack2.Add("PZ POSITIVEWORDS", -136613434);
        categoryIDsPack2.Add("PZ PRESIDENTS", 473392480);
        categoryIDsPack2.Add("PZ ROYALTY", 323116814);
        categoryIDsPack2.Add("PZ SEASONS", -579561687);
        categoryIDsPack2.Add("PZ SPORTS2", 218464040);

        categoryIDsAddon.Add("PZ MUSICALINSTRUMENTS", 555862739);
        categoryIDsAddon.Add("PZ MYTHICAL", 105383816);
        categoryIDsAddon.Add("PZ CHRISTMAS", 330837387);
        categoryIDsAddon.Add("PZ VIDEOGAMES", -999344633);
        categoryIDsAddon.Add("PZ WORDS_K", 15875793);
        categoryIDsAddon.Add("PZ HATSANDACCESSORIES", 471885250);
        categoryIDsAddon.Add("PZ ANIMALS2", 1133847590);
        categoryIDsAddon.Add("PZ WORDS_W", -963293);
        categoryIDsAddon.Add("PZ NUMBERWORDS", -4585377);
        categoryIDsAddon.Add("PZ WINTER", 134077135);
        categoryIDsAddon.Add("PZ WORDS_END_FF", 1517793);
        categoryIDsAddon.Add("PZ TECHCOMPANIES", 4533453);
        categoryIDsAddon.Add("PZ OCCUPATIONS", -305870306);
        categoryIDsAddon.Add("PZ COOKIES", -1212703602);
        categoryIDsAddon.Add("PZ WORDS_END_EE", 1956597793);
        categoryIDsAddon.Add("PZ BIRD", -816387951);

        // The rate map holds a single category, unlocked once the player has rated.
        categoryIDsRate.Add("PZ TECHNOLOGY", -1009571627);
    }

	public int GetCategoryType(int categoryHashID)
	{
		// Checks run in a fixed order, so a hash present in several maps gets the first matching
		// type: 1 free, 2 add-on, 3 rate, 4 pack 1, 5 pack 2, and 0 when it is in none.
		if (Globals.gameBehavior.categoryIDsFree.ContainsValue(categoryHashID))
			return 1;
		
		if (Globals.gameBehavior.categoryIDsAddon.ContainsValue(categoryHashID))
			return 2;
		
		if (Globals.gameBehavior.categoryIDsRate.ContainsValue(categoryHashID))
			return 3;
		
		if (Globals.gameBehavior.categoryIDsPack1.ContainsValue(categoryHashID))
			return 4;
		
		if (Globals.gameBehavior.categoryIDsPack2.ContainsValue(categoryHashID))
			return 5;
		
		return 0;
	}
	
	public bool CheckCategoryAvailability(int categoryHashID)
	{
		// Each lock applies only while its unlock flag is false; a hash in no map, including 0 for
		// names without a stored category, passes every check and is available.
		if (!Globals.savegame.pack1)
		{
			if (Globals.gameBehavior.categoryIDsPack1.ContainsValue(categoryHashID))
				return false;
		}
		
		if (!Globals.savegame.pack2)
		{
			if (Globals.gameBehavior.categoryIDsPack2.ContainsValue(categoryHashID))
				return false;
		}
		
		// Add-on categories unlock by position in the dictionary's enumeration: with
		// Globals.CategoryUpdateCounter at 10, entries 0 to 9 are available and entries 10 onward
		// return false.
		int counter = 0;
		foreach (var item in Globals.gameBehavior.categoryIDsAddon)
		{
			if (counter >= Globals.CategoryUpdateCounter && item.Value == categoryHashID)
			{
				return false;
			}
			
			counter++;
		}
		
		if (!Globals.savegame.hasRated)
		{
			if (Globals.gameBehavior.categoryIDsRate.ContainsValue(categoryHashID))
				return false;
		}
		
		return true;
	}

	private void Start()
	{
		// Order matters: custom word sets load first, the three level files next, and
		// UpdateCompletedLevels needs storedCategories already filled to add progress entries for
		// them.
		ReadPuzzlesFromDisk();
		
		// *** Read all stored levels from disk
		ReadAllLevels("Puzzles/Levels", false, false);
		// The daily file fills storedCategoryDailyPuzzles and the hard file fills
		// storedHardLevels; neither adds to storedCategories.
		ReadAllLevels("Puzzles/DailyLevels", true, false);
		ReadAllLevels("Puzzles/HardLevels", false, true);
		
		UpdateCompletedLevels();
		
		// Nya farver sum matcher med designet
		ColorTheme tmp = new ColorTheme();
		
		// *** COLORS ***
		tmp = new ColorTheme();
		// Six themes are added, so the saved theme id read at the end must be 0 to 5.
		tmp.background = kTools.RGBA(255, 255, 255);
		tmp.letters = kTools.RGBA(0, 0, 0);
		tmp.selectedWordBackground = kTools.RGBA(65, 165, 224);
		tmp.selectedWord = kTools.RGBA(255, 255, 255);
		tmp.wordList = kTools.RGBA(250, 150, 90);
		tmp.wordListLetters = kTools.RGBA(21, 21, 21);
		tmp.wordListLettersFound = kTools.RGBA(128, 128, 128);
		tmp.highlighter = kTools.RGBA(37, 181, 120);
		tmp.highlighterSelected = kTools.RGBA(250, 196, 88);
		tmp.highlightersOnFinished = kTools.RGBA(250, 196, 88);
		// The colour the live highlighter flashes to when a selection matches an unfound word.
		tmp.highlighterCorrectFlash = kTools.RGBA(0, 255, 0);
		tmp.buttons = kTools.RGBA(78, 84, 82);
		tmp.textID = "COL COLORS";
		colorThemes.Add(tmp);
		
		// *** SHADOW ***
		tmp = new ColorTheme();
		tmp.background = kTools.RGBA(41, 46, 55);
		tmp.letters = kTools.RGBA(255, 245, 230);
		tmp.selectedWordBackground = kTools.RGBA(26, 29, 34);
		tmp.selectedWord = kTools.RGBA(255, 245, 230);
		tmp.wordList = kTools.RGBA(27, 31, 40);
		tmp.wordListLetters = kTools.RGBA(255, 245, 230);
		tmp.wordListLettersFound = kTools.RGBA(88, 88, 88);
		tmp.highlighter = kTools.RGBA(60, 69, 82);
		tmp.highlighterSelected = kTools.RGBA(121, 129, 140);
		tmp.highlightersOnFinished = kTools.RGBA(121, 129, 140);
		tmp.highlighterCorrectFlash = kTools.RGBA(0, 255, 0);
		tmp.buttons = kTools.RGBA(255, 255, 255);
		tmp.textID = "COL SHADOW";
		colorThemes.Add(tmp);
		
		// *** LIGHT ***
		tmp.background = kTools.RGBA(255, 255, 255);
		// LIGHT reuses tmp without a new struct; since Add stored a copy of SHADOW and all
		// thirteen fields are reassigned here, the SHADOW entry is unaffected.
		tmp.letters = kTools.RGBA(0, 0, 0);
		tmp.selectedWordBackground = kTools.RGBA(61, 105, 182);
		tmp.selectedWord = kTools.RGBA(255, 255, 255);
		tmp.wordList = kTools.RGBA(211, 142, 45);
		tmp.wordListLetters = kTools.RGBA(0, 0, 0);
		tmp.wordListLettersFound = kTools.RGBA(128, 128, 128);
		tmp.highlighter = kTools.RGBA(90, 140, 255);
		tmp.highlighterSelected = kTools.RGBA(255, 155, 90);
		tmp.highlightersOnFinished = kTools.RGBA(255, 155, 90);
		tmp.highlighterCorrectFlash = kTools.RGBA(0, 255, 0);
		tmp.buttons = kTools.RGBA(0, 0, 0);
		tmp.textID = "COL LIGHT";
		colorThemes.Add(tmp);

		// *** WHITE ***
		tmp = new ColorTheme();
		tmp.background = kTools.RGBA(255, 255, 255);
		tmp.letters = kTools.RGBA(0, 0, 0);
		tmp.selectedWordBackground = kTools.RGBA(190, 190, 190);
		tmp.selectedWord = kTools.RGBA(0, 0, 0);
		tmp.wordList = kTools.RGBA(198, 248, 216);
		tmp.wordListLetters = kTools.RGBA(0, 0, 0);
		tmp.wordListLettersFound = kTools.RGBA(150, 150, 150);
		tmp.highlighter = kTools.RGBA(190, 180, 167);
		tmp.highlighterSelected = kTools.RGBA(109, 127, 139);
		tmp.highlightersOnFinished = kTools.RGBA(109, 127, 139);
		tmp.highlighterCorrectFlash = kTools.RGBA(0, 255, 0);
		tmp.buttons = kTools.RGBA(0, 0, 0);
		tmp.textID = "COL WHITE";
		colorThemes.Add(tmp);
		
		// *** DARK ***
		tmp = new ColorTheme();
		tmp.background = kTools.RGBA(32, 32, 32);
		tmp.letters = kTools.RGBA(255, 245, 230);
		tmp.selectedWordBackground = kTools.RGBA(66, 66, 66);
		tmp.selectedWord = kTools.RGBA(255, 245, 230);
		tmp.wordList = kTools.RGBA(0, 100, 35);
		tmp.wordListLetters = kTools.RGBA(0, 0, 0);
		tmp.wordListLettersFound = kTools.RGBA(128, 128, 128);
		tmp.highlighter = kTools.RGBA(65, 75, 88);
		tmp.highlighterSelected = kTools.RGBA(146, 128, 116);
		tmp.highlightersOnFinished = kTools.RGBA(146, 128, 116);
		tmp.highlighterCorrectFlash = kTools.RGBA(0, 255, 0);
		tmp.buttons = kTools.RGBA(255, 255, 255);
		tmp.textID = "COL DARK";
		colorThemes.Add(tmp);
		
		// *** RED ***
		tmp = new ColorTheme();
		tmp.background = kTools.RGBA(56, 6, 6);
		tmp.letters = kTools.RGBA(210, 175, 141);
		tmp.selectedWordBackground = kTools.RGBA(121, 14, 14);
		tmp.selectedWord = kTools.RGBA(210, 175, 141);
		tmp.wordList = kTools.RGBA(32, 27, 27);
		tmp.wordListLetters = kTools.RGBA(210, 175, 141);
		tmp.wordListLettersFound = kTools.RGBA(50, 40, 40);
		tmp.highlighter = kTools.RGBA(90, 11, 11);
		tmp.highlighterSelected = kTools.RGBA(121, 14, 14);
		tmp.highlightersOnFinished = kTools.RGBA(150, 16, 16);
		tmp.highlighterCorrectFlash = kTools.RGBA(252, 124, 0);
		tmp.buttons = kTools.RGBA(128, 110, 110);
		tmp.textID = "COL RED";
		colorThemes.Add(tmp);
		
		// The saved id indexes the list in the order above; a value outside 0 to 5 throws here.
		currentColorTheme = colorThemes[Globals.savegame.optionsCurrentColorThemeId];
	}
	
	public bool IsHardLevel()
	{
		// -101 is the category id reserved for hard levels.
		return currentPuzzleCategoryId == -101;
	}
	
	public string GetCategoryNameForPuzzleWord(tk2dTextMesh textField)
	{
		// Daily words all share one category label; hard-level words are matched by text against
		// the custom word sets; other words use their categoryIndex.
		if (Globals.gameBehavior.isDailyPuzzle)
		{
			return Globals.textManager.GetText("DAILY CATEGORY", string.Empty);
		}
		
		if (currentPuzzleCategoryId == -101)
		{
			// Hard levels fall through to the loop below when no set contains the word; their
			// categoryIndex is -101, so indexing storedCategories throws and the catch returns an
			// empty string.
			string cat = GetCategoryForHardLevel(textField);
			if (kTools.IsValidString(cat, 2))
			{
				return Globals.textManager.GetText(cat, string.Empty);
			}
		}
		
		try
		{
			for (int i = 0; i < wordPlacement.Length; ++i)
			{
				if (wordPlacement[i].textRef == textField)
				{
					if (isCustomGame)
					{
						return Globals.textManager.GetText(puzzleSets[wordPlacement[i].categoryIndex].nameID, string.Empty);
					}
					else
					{
						// Stored category IDs are trimmed because file headers may carry stray
						// whitespace; the ID is itself the text key.
						return Globals.textManager.GetText(storedCategories[wordPlacement[i].categoryIndex].categoryID.Trim(), string.Empty);
					}
				}
			}
		}
		catch
		{
			
		}
		
		return string.Empty;
	}
	
    private void UpdateCompletedLevels()
    {
        // Runs only when the save lists fewer categories than the levels file; categories already
        // present, matched by trimmed ID, are left unchanged.
        if (Globals.savegame != null && Globals.savegame.completedCategories != null && Globals.savegame.completedCategories.Count < storedCategories.Count)
        {
            for (int i = 0; i < storedCategories.Count; ++i)
            {
                bool exists = false;
                for (int j = 0; j < Globals.savegame.completedCategories.Count; ++j)
                {
                    if (Globals.savegame.completedCategories[j].category.Trim().Equals(storedCategories[i].categoryID.Trim()))
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    Savegame.CompletedLevels tmp = new Savegame.CompletedLevels();
                    tmp.category = storedCategories[i].categoryID;
                    // A new entry gets one false flag per stored level, so a category with 5
                    // levels gets five flags.
                    tmp.levelsCompleted = new bool[storedCategories[i].levels.Count];
                    for (int k = 0; k < tmp.levelsCompleted.Length; ++k)
                    {
                        tmp.levelsCompleted[k] = false;
                    }
                    Globals.savegame.completedCategories.Add(tmp);
                }
            }
        }
    }
	
	private void ReadPuzzlesFromDisk()
	{
		try
		{
			// File format: a line "[NAME]" opens a set whose nameID becomes "PZ NAME", and the
			// following word lines of 4 to 11 trimmed characters are added to it.
			string tmp = Globals.norvitiaPlatform.ReadTextFile("Puzzles/CustomWords");
			if (kTools.IsValidString(tmp, 100))
			{
				// Splitting on '\n' leaves any '\r' at line ends; the Trim calls below remove it
				// before words are stored.
				string[] lines = tmp.Split("\n"[0]);
				PuzzleSet pz = new PuzzleSet();
				
				for (int i = 0; i < lines.Length; ++i)
				{
					if (kTools.IsValidString(lines[i], 3))
					{
						if (lines[i].StartsWith("[") && lines[i].Contains("]"))
						{
							// *** newgroup
							pz = new PuzzleSet();
							pz.nameID = "PZ " + lines[i].Replace("[", string.Empty).Replace("]", string.Empty).Trim();
							pz.words = new List<string>(30);
							// The set's position in puzzleSets, counted before it is added, is its
							// bit in the saved selection, so the first set reads bit 0.
							pz.enabledInCustom = Globals.savegame.bsSelectedCategories.GetBit(puzzleSets.Count);
							puzzleSets.Add(pz);
						}
						else if (lines[i].Trim().Length >= 4 && lines[i].Trim().Length <= 11)
						{
                            pz.words.Add(lines[i].Trim());
						}
					}
				}
			}
			else
			{
				// An unreadable or too-short file is reported through the crash log in the catch
				// below, leaving puzzleSets empty.
				throw new Exception("Custom exception: Invalid Contents string from puzzles file");
			}
		}
		catch (Exception e)
		{
			Debug.Log("ReadPuzzlesFromDisk Exception: " + e.ToString());
			NorvitiaExceptionHandler.Instance.CrashLog("ReadPuzzlesFromDisk Exception: " + e.Message, e.StackTrace);
		}
	}

    public void GeneratePuzzles()
    {
    }
    #endregion

    #region Gameplay

    public void SolvePuzzle()
    {
        // Places a highlighter over each placed word not yet found, without adding it to
        // foundWords, so the puzzle is not reported as finished. CheckCorrectWord with onlyCheck
        // returns 1 for an unfound match and -1 for a found one.
        for (int i = 0; i < wordPlacement.Length; ++i)
        {
            if (CheckCorrectWord(wordPlacement[i].word, true) == -1) // already found: its highlighter stays
                continue;
            var foundWord = new FoundWord();
            foundWord.startPos = new Vector2(wordPlacement[i].startx, wordPlacement[i].starty);
            foundWord.endPos = new Vector2(wordPlacement[i].endx, wordPlacement[i].endy);
            dragStartLetter = currentPuzzle.letterBehaviors[(int)foundWord.startPos.x, (int)foundWord.startPos.y];
            dragCurrentLetter = currentPuzzle.letterBehaviors[(int)foundWord.endPos.x, (int)foundWord.endPos.y];
            dragStart = foundWord.startPos;
            dragCurrent = foundWord.endPos;
            PlaceWordHighlighter(foundWord);
        }

        // Ends the drag state the loop borrowed; dragStartLetter being null is what stops pointer
        // code treating it as a live drag.
        dragStart = Vector2.zero;
        dragStartLetter = null;
    }

    public void StartNewCustomGame()
    {
        // The old saved game is cleared before generation so a failure cannot leave a mismatched
        // continue state.
        Globals.savegame.ClearExistingGameplaySave();
		Globals.gameBehavior.currentPuzzleCategoryId = -1;
		InitLetterBehaviorsFirstTime();
        
        try
        {
            excludedUsedCustomWordsCounter = 0;
			isCustomGame = true;
			
			// The category id was set to -1 just above, so the collection is null here and
			// InitNewGameLetters picks a set for every draw through GetRandomWordCategory.
			if (currentPuzzleCategoryId >= 0)
            {
                currentPuzzleCollection = puzzleSets[currentPuzzleCategoryId];
            }
            else
            {
                currentPuzzleCollection = null;
            }
			
			// Starts the regeneration budget that InitNewGameLetters spends when boards cannot be
			// completed.
			recursiveCounter = 0;
            InitNewGameLetters();
            Globals.menuGameplay.SetTimer(0);
			// Runs after generation so the words just placed are excluded from the next custom
			// games.
			SaveCurrentCustomWordsAsUsedWords();
        }
        catch (Exception e)
        {
			Debug.Log("StartNewGame() exception: " + e.ToString());

            // On failure the menu returns to the main screen after 0.6 s and an error box follows
            // at 0.8 s, so the box appears over the main menu rather than the broken board.
            StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
                Globals.menuAdminBehavior.StartTransition(MenuAdminBehavior.MenuType.Gameplay, MenuAdminBehavior.MenuType.Main);
            }, AdminBehavior.DelayedActionType.Seconds, 0.6f));

            StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
                Globals.messageBoxBehavior.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText("ERROR OCCURED", string.Empty));
            }, AdminBehavior.DelayedActionType.Seconds, 0.8f));

            NorvitiaExceptionHandler.Instance.CrashLog("StartNewGame() exception: " + e.Message, e.StackTrace, string.Empty);
        }
    }
	
	private void SaveCurrentCustomWordsAsUsedWords()
	{
		for (int i = 0; i < wordPlacement.Length; ++i)
		{
			// usedCustomWords is a first-in first-out queue capped at 300: a new word evicts the
			// oldest one first, so the count stays at 300; words already present are skipped
			// rather than moved.
			if (!Globals.savegame.usedCustomWords.Contains(wordPlacement[i].word))
			{
				if (Globals.savegame.usedCustomWords.Count >= 300)
				{
					Globals.savegame.usedCustomWords.Dequeue();
				}
				
				Globals.savegame.usedCustomWords.Enqueue(wordPlacement[i].word);
			}
		}
	}
	
	public void StartNewStoredGame(int setId, int levelId)
	{
        // The ids are stored before InitStoredLevelGame because it reads currentPuzzleCategoryId
        // and currentPuzzleLevelId, not only its argument.
        Globals.savegame.ClearExistingGameplaySave();
        InitLetterBehaviorsFirstTime();
		
		isCustomGame = false;
        currentPuzzleLevelId = levelId;
        currentPuzzleCategoryId = setId;
		
		try
		{
            InitStoredLevelGame(setId);
			Globals.menuGameplay.SetTimer(0);
		}
        catch (Exception e)
        {
			Debug.Log("StartNewStoredGame() exception: " + e.ToString());
			
			StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
				Globals.menuAdminBehavior.StartTransition(MenuAdminBehavior.MenuType.Gameplay, MenuAdminBehavior.MenuType.Main);
			}, AdminBehavior.DelayedActionType.Seconds, 0.6f));

			StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
				Globals.messageBoxBehavior.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText("ERROR OCCURED", string.Empty));
			}, AdminBehavior.DelayedActionType.Seconds, 0.8f));
			
            NorvitiaExceptionHandler.Instance.CrashLog("StartNewStoredGame() exception: " + e.Message, e.StackTrace, setId.ToString() + "-" + levelId.ToString());
        }
	}

    public void ContinuePreviousGame()
    {
        InitLetterBehaviorsFirstTime();
        // Mode and ids are restored first because the continue paths branch on them;
        // showAnswerWords must be restored before ContinueCustomGame, which decides whether to
        // hide the word list.
        isCustomGame = Globals.savegame.savedGameplay.isCustomGame;
        currentPuzzleLevelId = Globals.savegame.savedGameplay.levelID;
        currentPuzzleCategoryId = Globals.savegame.savedGameplay.categoryID;

        Globals.menuGameplay.SetTimer(Globals.savegame.savedGameplay.seconds);
        currentPuzzle.showAnswerWords = Globals.savegame.savedGameplay.showAnswerWords;

        if (isCustomGame)
        {
            ContinueCustomGame();
        }
        else
        {
            ContinueStoredGame(currentPuzzleCategoryId);
        }

        // Revealed hints are reapplied after the word list is rebuilt; RevealRandomWord skips any
        // that were found meanwhile.
        if (Globals.savegame.savedGameplay.revealedWord1 != -1)
        {
            RevealRandomWord(Globals.savegame.savedGameplay.revealedWord1);
        }

        if (Globals.savegame.savedGameplay.revealedWord2 != -1)
        {
            RevealRandomWord(Globals.savegame.savedGameplay.revealedWord2);
        }
    }
	
	public void TutorialStart()
	{
		// Demonstrates a find on wordPlacement[5], the sixth entry after sorting; the board needs
		// at least six words, and any exception hides the tutorial in the catch.
		goTutorialUpper.SetActive(true);
		
		try
		{
            LetterBehavior letter1, letter2;
            WordPlacement tmpWordPla = wordPlacement[5];
            // letter1 is the end with the smaller y and letter2 the other, so the message can be
            // placed relative to the word's first or last row.
            if (tmpWordPla.starty < tmpWordPla.endy)
            {
                letter1 = currentPuzzle.letterBehaviors[tmpWordPla.startx, tmpWordPla.starty];
                letter2 = currentPuzzle.letterBehaviors[tmpWordPla.endx, tmpWordPla.endy];
            }
            else
            {
                letter2 = currentPuzzle.letterBehaviors[tmpWordPla.startx, tmpWordPla.starty];
                letter1 = currentPuzzle.letterBehaviors[tmpWordPla.endx, tmpWordPla.endy];
            }

            FoundWord tmpFoundWord = new FoundWord();
            tmpFoundWord.startPos = new Vector2(tmpWordPla.startx, tmpWordPla.starty);
            tmpFoundWord.endPos = new Vector2(tmpWordPla.endx, tmpWordPla.endy);
            dragStartLetter = currentPuzzle.letterBehaviors[tmpWordPla.startx, tmpWordPla.starty];
            dragCurrentLetter = currentPuzzle.letterBehaviors[tmpWordPla.endx, tmpWordPla.endy];
            dragStart = tmpFoundWord.startPos;
            dragCurrent = tmpFoundWord.endPos;
            // SetupLetters deactivated every highlighter, so this lands on wordHighlighters[0],
            // which the pulse below animates.
            PlaceWordHighlighter(tmpFoundWord);

			textSelectedWord.text = tmpWordPla.word;

			// Simulate users marking process
			wordHighlighters[0].color = new Color(currentColorTheme.highlighter.r, currentColorTheme.highlighter.g, currentColorTheme.highlighter.b, 0.6f);
			// The pulse fades the highlighter's alpha from 0.6 to 0.1 and back, 0.8 s each way,
			// looping without end until TutorialShowSecondMessage kills it.
			tutorialSequence = DOTween.Sequence();
			tutorialSequence.Append(wordHighlighters[0].DOColor(new Color(currentColorTheme.highlighter.r, currentColorTheme.highlighter.g, currentColorTheme.highlighter.b, 0.1f), 0.8f).SetEase(Ease.InOutSine));
			tutorialSequence.Append(wordHighlighters[0].DOColor(new Color(currentColorTheme.highlighter.r, currentColorTheme.highlighter.g, currentColorTheme.highlighter.b, 0.6f), 0.8f).SetEase(Ease.InOutSine));
			tutorialSequence.SetLoops(-1);
			tutorialSequence.Play();

            // Resets the drag borrowed for the demonstration so the player's first touch starts a
            // fresh drag.
            dragStart = Vector2.zero;
            dragStartLetter = null;
        
        // *** Set first tutorial text
        textTutorialTextUpper.text = Globals.textManager.GetText("TUT MARK WORDS", string.Empty);
        // The background is sized to the text's estimated width plus 20 units of padding, at a
        // fixed height of 50.
        spriteTutorialTextBackgroundUpper.dimensions = new Vector2(textTutorialTextUpper.GetEstimatedMeshBoundsForString(Globals.textManager.GetText("TUT MARK WORDS", string.Empty)).size.x + 20f, 50f);
        
        LetterBehavior tmpStartLetter, tmpEndLetter;
        tmpStartLetter = currentPuzzle.letterBehaviors[tmpWordPla.startx, tmpWordPla.starty];
        tmpEndLetter = currentPuzzle.letterBehaviors[tmpWordPla.endx, tmpWordPla.endy];
        
        // Midpoint of the word in world space: start minus half the start-to-end difference, so x
        // 100 and 300 give 200.
        Vector2 middlePos = new Vector2(tmpStartLetter.trans.position.x - (tmpStartLetter.trans.position.x - tmpEndLetter.trans.position.x)/2,
                                        tmpStartLetter.trans.position.y - (tmpStartLetter.trans.position.y - tmpEndLetter.trans.position.y)/2);
        
        // Text goes 40 units above the upper end when the word does not start on row 0, otherwise
        // 90 below the lower end when it ends above row 10, otherwise 90 above.
        if (tmpWordPla.starty > 0)
        {
            transTutorialTextUpper.SetX(0);
            transTutorialTextUpper.position = new Vector3(transTutorialTextUpper.position.x, letter1.trans.position.y + 40f, transTutorialTextUpper.position.z);
            transTutorialArrowUpper.localPosition = transTutorialTextUpper.localPosition - new Vector3(-10f, 140f, 0);
                        
            float xdist = transTutorialArrowUpper.position.x - middlePos.x;
            float ydist = transTutorialArrowUpper.position.y - middlePos.y;
            // Atan2 of the offset from the word's midpoint to the arrow, in degrees, sets the
            // arrow's Z rotation.
            float angle =  (float)(Math.Atan2(ydist , xdist) * 180 / Math.PI);
            transTutorialArrowUpper.eulerAngles = new Vector3(0, 0, angle);
        }
        else if (tmpWordPla.endy < 10)
        {
            transTutorialTextUpper.SetX(0);
            transTutorialTextUpper.position = new Vector3(transTutorialTextUpper.position.x, letter2.trans.position.y - 90f, transTutorialTextUpper.position.z);
            transTutorialArrowUpper.localPosition = transTutorialTextUpper.localPosition - new Vector3(0, -60f, 0);
            
            float xdist = transTutorialArrowUpper.position.x - middlePos.x;
            float ydist = transTutorialArrowUpper.position.y - middlePos.y;
            float angle =  (float)(Math.Atan2(ydist , xdist) * 180 / Math.PI);
            transTutorialArrowUpper.eulerAngles = new Vector3(0, 0, angle);
        }
		else
		{
            transTutorialTextUpper.SetX(0);
            transTutorialTextUpper.position = new Vector3(transTutorialTextUpper.position.x, letter1.trans.position.y + 90f, transTutorialTextUpper.position.z);
            transTutorialArrowUpper.localPosition = transTutorialTextUpper.localPosition - new Vector3(0, 60f, 0);
            
            float xdist = transTutorialArrowUpper.position.x - middlePos.x;
            float ydist = transTutorialArrowUpper.position.y - middlePos.y;
            float angle =  (float)(Math.Atan2(ydist , xdist) * 180 / Math.PI);
            transTutorialArrowUpper.eulerAngles = new Vector3(0, 0, angle);
		}
        //  Scale text in
        transTutorialTextUpper.localScale = Vector3.zero;
        // Text and arrow start at zero scale and bounce to full size after a 0.8 s delay.
        transTutorialArrowUpper.localScale = Vector3.zero;
        transTutorialTextUpper.DOScale(1, 1.3f).SetEase(Ease.OutBounce).SetDelay(0.8f);
        transTutorialArrowUpper.DOScale(1, 1.3f).SetEase(Ease.OutBounce).SetDelay(0.8f);
		}
		catch
		{
			// Any failure above leaves the tutorial hidden and the drag cleared, but the state
			// below still moves on to 2.
			dragStart = Vector2.zero;
			dragStartLetter = null;

			textTutorialTextUpper.text = string.Empty;
			transTutorialArrowUpper.SetY(-1000f);
			
			goTutorialUpper.SetActive(false);
			goTutorialLower.SetActive(false);
		}
		
		showTutorial = 2;
	}
	
	private void TutorialShowSecondMessage()
	{
		// The demonstration highlighter is hidden so the word's real highlighter can take slot 0
		// when the player finds it.
		wordHighlighters[0].gameObject.SetActive(false);
		
		goTutorialUpper.SetActive(false);
		goTutorialLower.SetActive(true);
		
        textTutorialTextLower.text = Globals.textManager.GetText("TUT 2ND MSG", string.Empty);
        spriteTutorialTextBackgroundLower.dimensions = new Vector2(textTutorialTextLower.GetEstimatedMeshBoundsForString(Globals.textManager.GetText("TUT 2ND MSG", string.Empty)).size.x + 20f, 50f);
        
		// Arrow and text are placed 30 and 100 units above the sixth word-list slot's anchor.
		anchorTutorialArrowLower.anchorOffset = anchorTextWord6ForTutorial.anchorOffset + new Vector2(0f, 30f);
        anchorTutorialTextLower.anchorOffset = anchorTextWord6ForTutorial.anchorOffset + new Vector2(0f, 100f);
        
        transTutorialArrowLower.eulerAngles = new Vector3(0, 0, 90f);
		
		// Scale text in
        transTutorialTextLower.localScale = Vector3.zero;
        transTutorialArrowLower.localScale = Vector3.zero;
        transTutorialTextLower.DOScale(1, 0.8f).SetEase(Ease.OutBounce).SetDelay(0.5f);
        transTutorialArrowLower.DOScale(1, 0.8f).SetEase(Ease.OutBounce).SetDelay(0.5f);
		
		// Stopping the pulse and restoring the theme colour keeps the hidden sprite from carrying
		// a faded alpha into later use.
		if (tutorialSequence != null && tutorialSequence.IsPlaying())
		{
			tutorialSequence.Kill();
			wordHighlighters[0].color = currentColorTheme.highlighter;
		}
		
		showTutorial = 3;
	}
	
	private void TutorialShowThirdMessage()
	{
		// Same layout as the second message; the state written below is replaced with 6 by Update
		// right after this call.
		goTutorialLower.SetActive(true);
		
        textTutorialTextLower.text = Globals.textManager.GetText("TUT 3RD MSG", string.Empty);
        spriteTutorialTextBackgroundLower.dimensions = new Vector2(textTutorialTextLower.GetEstimatedMeshBoundsForString(Globals.textManager.GetText("TUT 3RD MSG", string.Empty)).size.x + 20f, 50f);
        
		anchorTutorialArrowLower.anchorOffset = anchorTextWord6ForTutorial.anchorOffset + new Vector2(0f, 30f);
        anchorTutorialTextLower.anchorOffset = anchorTextWord6ForTutorial.anchorOffset + new Vector2(0f, 100f);
        
        transTutorialArrowLower.eulerAngles = new Vector3(0, 0, 90f);
		
		// Scale text in
        transTutorialTextLower.localScale = Vector3.zero;
        transTutorialArrowLower.localScale = Vector3.zero;
        transTutorialTextLower.DOScale(1, 0.7f).SetEase(Ease.OutBounce).SetDelay(0.1f);
        transTutorialArrowLower.DOScale(1, 0.7f).SetEase(Ease.OutBounce).SetDelay(0.1f);
		
		// Marking the tutorial as shown here, at its last message, means a game left earlier will
		// show it again.
		showTutorial = 3;
		
		Globals.savegame.hasShownTutorial = true;
	}
	
	public void TutorialHide()
	{
		// Only deactivates the widgets; showTutorial is managed by the callers.
		goTutorialUpper.SetActive(false);
		goTutorialLower.SetActive(false);
	}

    private void ContinueCustomGame()
    {
        try
        {
            // Save format: board size flag, then six fields per word (startx, starty, endx, endy,
            // word, categoryIndex), then every letter column by column; SaveCustomGameplay writes
            // the same order.
            string[] cgLetters = Globals.savegame.savedGameplay.savedCustomGame.Split(","[0]);
            int counter = 0;

            // The size flag must be applied before SetCurrentCustomPuzzleConstValues and
            // SetupLetters, which size the board and word count from it; a small game has 1 + 6×6
            // + 64 = 101 fields before the trailing empty one.
            Globals.savegame.customGameSize = int.Parse(cgLetters[counter++]);
            SetCurrentCustomPuzzleConstValues();
            SetupLetters();

            wordPlacement = new WordPlacement[currentPuzzle.numWords];

            for (int i = 0; i < currentPuzzle.numWords; ++i)
            {
                wordPlacement[i].startx = int.Parse(cgLetters[counter++]);
                wordPlacement[i].starty = int.Parse(cgLetters[counter++]);
                wordPlacement[i].endx = int.Parse(cgLetters[counter++]);
                wordPlacement[i].endy = int.Parse(cgLetters[counter++]);
				wordPlacement[i].word = cgLetters[counter++].Trim();
				wordPlacement[i].categoryIndex = int.Parse(cgLetters[counter++]);

                // Only the two end tiles get their word index on a continue, while fresh
                // generation marks every tile of the word.
                currentPuzzle.letterBehaviors[wordPlacement[i].startx, wordPlacement[i].starty].wordPlacementIndex = i;
                currentPuzzle.letterBehaviors[wordPlacement[i].endx, wordPlacement[i].endy].wordPlacementIndex = i;
				
				// Binds placement i to word-list slot i+1; indices past 26 leave the reference
				// null.
				tk2dTextMesh tmpRef = null;
				if (i == 0) tmpRef = textPuzzleWord1;
				if (i == 1) tmpRef = textPuzzleWord2;
				if (i == 2) tmpRef = textPuzzleWord3;
				if (i == 3) tmpRef = textPuzzleWord4;
				if (i == 4) tmpRef = textPuzzleWord5;
				if (i == 5) tmpRef = textPuzzleWord6;
				if (i == 6) tmpRef = textPuzzleWord7;
				if (i == 7) tmpRef = textPuzzleWord8;
				if (i == 8) tmpRef = textPuzzleWord9;
				if (i == 9) tmpRef = textPuzzleWord10;
				if (i == 10) tmpRef = textPuzzleWord11;
				if (i == 11) tmpRef = textPuzzleWord12;
				if (i == 12) tmpRef = textPuzzleWord13;
				if (i == 13) tmpRef = textPuzzleWord14;
				if (i == 14) tmpRef = textPuzzleWord15;
				if (i == 15) tmpRef = textPuzzleWord16;
				if (i == 16) tmpRef = textPuzzleWord17;
				if (i == 17) tmpRef = textPuzzleWord18;
				if (i == 18) tmpRef = textPuzzleWord19;
				if (i == 19) tmpRef = textPuzzleWord20;
				if (i == 20) tmpRef = textPuzzleWord21;
				if (i == 21) tmpRef = textPuzzleWord22;
				if (i == 22) tmpRef = textPuzzleWord23;
				if (i == 23) tmpRef = textPuzzleWord24;
				if (i == 24) tmpRef = textPuzzleWord25;
				if (i == 25) tmpRef = textPuzzleWord26;
				if (i == 26) tmpRef = textPuzzleWord27;
				
				wordPlacement[i].textRef = tmpRef;
            }

            // Slots beyond the word count are cleared so no word from a previous, larger game
            // stays in the list.
            if (currentPuzzle.numWords > 0) textPuzzleWord1.text = wordPlacement[0].word; else textPuzzleWord1.text = string.Empty;
            if (currentPuzzle.numWords > 1) textPuzzleWord2.text = wordPlacement[1].word; else textPuzzleWord2.text = string.Empty;
            if (currentPuzzle.numWords > 2) textPuzzleWord3.text = wordPlacement[2].word; else textPuzzleWord3.text = string.Empty;
            if (currentPuzzle.numWords > 3) textPuzzleWord4.text = wordPlacement[3].word; else textPuzzleWord4.text = string.Empty;
            if (currentPuzzle.numWords > 4) textPuzzleWord5.text = wordPlacement[4].word; else textPuzzleWord5.text = string.Empty;
            if (currentPuzzle.numWords > 5) textPuzzleWord6.text = wordPlacement[5].word; else textPuzzleWord6.text = string.Empty;
            if (currentPuzzle.numWords > 6) textPuzzleWord7.text = wordPlacement[6].word; else textPuzzleWord7.text = string.Empty;
            if (currentPuzzle.numWords > 7) textPuzzleWord8.text = wordPlacement[7].word; else textPuzzleWord8.text = string.Empty;
            if (currentPuzzle.numWords > 8) textPuzzleWord9.text = wordPlacement[8].word; else textPuzzleWord9.text = string.Empty;
            if (currentPuzzle.numWords > 9) textPuzzleWord10.text = wordPlacement[9].word; else textPuzzleWord10.text = string.Empty;
            if (currentPuzzle.numWords > 10) textPuzzleWord11.text = wordPlacement[10].word; else textPuzzleWord11.text = string.Empty;
            if (currentPuzzle.numWords > 11) textPuzzleWord12.text = wordPlacement[11].word; else textPuzzleWord12.text = string.Empty;
            if (currentPuzzle.numWords > 12) textPuzzleWord13.text = wordPlacement[12].word; else textPuzzleWord13.text = string.Empty;
            if (currentPuzzle.numWords > 13) textPuzzleWord14.text = wordPlacement[13].word; else textPuzzleWord14.text = string.Empty;
            if (currentPuzzle.numWords > 14) textPuzzleWord15.text = wordPlacement[14].word; else textPuzzleWord15.text = string.Empty;
            if (currentPuzzle.numWords > 15) textPuzzleWord16.text = wordPlacement[15].word; else textPuzzleWord16.text = string.Empty;
            if (currentPuzzle.numWords > 16) textPuzzleWord17.text = wordPlacement[16].word; else textPuzzleWord17.text = string.Empty;
            if (currentPuzzle.numWords > 17) textPuzzleWord18.text = wordPlacement[17].word; else textPuzzleWord18.text = string.Empty;
            if (currentPuzzle.numWords > 18) textPuzzleWord19.text = wordPlacement[18].word; else textPuzzleWord19.text = string.Empty;
            if (currentPuzzle.numWords > 19) textPuzzleWord20.text = wordPlacement[19].word; else textPuzzleWord20.text = string.Empty;
            if (currentPuzzle.numWords > 20) textPuzzleWord21.text = wordPlacement[20].word; else textPuzzleWord21.text = string.Empty;
            if (currentPuzzle.numWords > 21) textPuzzleWord22.text = wordPlacement[21].word; else textPuzzleWord22.text = string.Empty;
            if (currentPuzzle.numWords > 22) textPuzzleWord23.text = wordPlacement[22].word; else textPuzzleWord23.text = string.Empty;
            if (currentPuzzle.numWords > 23) textPuzzleWord24.text = wordPlacement[23].word; else textPuzzleWord24.text = string.Empty;
            if (currentPuzzle.numWords > 24) textPuzzleWord25.text = wordPlacement[24].word; else textPuzzleWord25.text = string.Empty;
            if (currentPuzzle.numWords > 25) textPuzzleWord26.text = wordPlacement[25].word; else textPuzzleWord26.text = string.Empty;
            if (currentPuzzle.numWords > 26) textPuzzleWord27.text = wordPlacement[26].word; else textPuzzleWord27.text = string.Empty;

			// Hidden mode replaces each word with underscores; GrayOutFoundWord writes the real
			// word back when it is found.
			if (isCustomGame && !currentPuzzle.showAnswerWords)
			{
            	HidePuzzleWords();
			}

            // Letters come x-major, all rows of column 0 first, matching the order
            // SaveCustomGameplay writes them.
            for (int x = 0; x < currentPuzzle.puzzleWidth; ++x)
            {
                for (int y = 0; y < currentPuzzle.puzzleHeight; ++y)
                {
                    currentPuzzle.letterBehaviors[x, y].textLetter.text = cgLetters[counter++];
                }
            }
            
            // Sorting, tile visibility and colours happen before found words are restored, so
            // restored highlighters land on a fully set-up board.
            FinishNewGameSetup();
			RestoreFoundWords();
        }
        catch (Exception e)
        {
			Debug.Log("ContinueCustomGame() exception: " + e.ToString());
			
			StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
				Globals.menuAdminBehavior.StartTransition(MenuAdminBehavior.MenuType.Gameplay, MenuAdminBehavior.MenuType.Main);
			}, AdminBehavior.DelayedActionType.Seconds, 0.6f));
			
            NorvitiaExceptionHandler.Instance.CrashLog("ContinueCustomGame() exception: " + e.Message, e.StackTrace, Globals.savegame.savedGameplay.savedCustomGame);
        }

        // Clears the drag state RestoreFoundWords used to place highlighters.
        dragStart = Vector2.zero;
        dragStartLetter = null;
    }
	
	private void HidePuzzleWords()
	{
		// Replaces each word-list text with one underscore per letter separated by spaces, so
		// "CAT" becomes "_ _ _"; hard levels keep the first letter.
		string tmp = string.Empty;
		int startpos = 0;
		
		// Hard
		if (IsHardLevel())
		{
			// Hard levels start the underscore loop at 1 because the first letter is copied as is.
			startpos = 1;
		}
		
		if (IsHardLevel())
		{
			// Hard-level slots all hold words, so text[0] exists; for "TIGER" the loop below
			// yields "T_ _ _ _".
			tmp += textPuzzleWord1.text[0];
		}
		// The loop writes the text only on its last letter, so an empty slot, or a one-letter word
		// on a hard level, keeps its text unchanged.
		for (int i = startpos; i < textPuzzleWord1.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord1.text.Length - 1)
			{
				textPuzzleWord1.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		// The remaining 26 blocks repeat the same transformation for slots 2 to 27.
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord2.text[0];
		}
		for (int i = startpos; i < textPuzzleWord2.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord2.text.Length - 1)
			{
				textPuzzleWord2.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord3.text[0];
		}
		for (int i = startpos; i < textPuzzleWord3.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord3.text.Length - 1)
			{
				textPuzzleWord3.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord4.text[0];
		}
		for (int i = startpos; i < textPuzzleWord4.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord4.text.Length - 1)
			{
				textPuzzleWord4.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord5.text[0];
		}
		for (int i = startpos; i < textPuzzleWord5.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord5.text.Length - 1)
			{
				textPuzzleWord5.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord6.text[0];
		}
		for (int i = startpos; i < textPuzzleWord6.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord6.text.Length - 1)
			{
				textPuzzleWord6.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord7.text[0];
		}
		for (int i = startpos; i < textPuzzleWord7.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord7.text.Length - 1)
			{
				textPuzzleWord7.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord8.text[0];
		}
		for (int i = startpos; i < textPuzzleWord8.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord8.text.Length - 1)
			{
				textPuzzleWord8.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord9.text[0];
		}
		for (int i = startpos; i < textPuzzleWord9.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord9.text.Length - 1)
			{
				textPuzzleWord9.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord10.text[0];
		}
		for (int i = startpos; i < textPuzzleWord10.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord10.text.Length - 1)
			{
				textPuzzleWord10.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord11.text[0];
		}
		for (int i = startpos; i < textPuzzleWord11.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord11.text.Length - 1)
			{
				textPuzzleWord11.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord12.text[0];
		}
		for (int i = startpos; i < textPuzzleWord12.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord12.text.Length - 1)
			{
				textPuzzleWord12.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord13.text[0];
		}
		for (int i = startpos; i < textPuzzleWord13.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord13.text.Length - 1)
			{
				textPuzzleWord13.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord14.text[0];
		}
		for (int i = startpos; i < textPuzzleWord14.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord14.text.Length - 1)
			{
				textPuzzleWord14.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord15.text[0];
		}
		for (int i = startpos; i < textPuzzleWord15.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord15.text.Length - 1)
			{
				textPuzzleWord15.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord16.text[0];
		}
		for (int i = startpos; i < textPuzzleWord16.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord16.text.Length - 1)
			{
				textPuzzleWord16.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord17.text[0];
		}
		for (int i = startpos; i < textPuzzleWord17.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord17.text.Length - 1)
			{
				textPuzzleWord17.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord18.text[0];
		}
		for (int i = startpos; i < textPuzzleWord18.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord18.text.Length - 1)
			{
				textPuzzleWord18.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord19.text[0];
		}
		for (int i = startpos; i < textPuzzleWord19.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord19.text.Length - 1)
			{
				textPuzzleWord19.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord20.text[0];
		}
		for (int i = startpos; i < textPuzzleWord20.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord20.text.Length - 1)
			{
				textPuzzleWord20.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord21.text[0];
		}
		for (int i = startpos; i < textPuzzleWord21.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord21.text.Length - 1)
			{
				textPuzzleWord21.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord22.text[0];
		}
		for (int i = startpos; i < textPuzzleWord22.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord22.text.Length - 1)
			{
				textPuzzleWord22.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord23.text[0];
		}
		for (int i = startpos; i < textPuzzleWord23.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord23.text.Length - 1)
			{
				textPuzzleWord23.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord24.text[0];
		}
		for (int i = startpos; i < textPuzzleWord24.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord24.text.Length - 1)
			{
				textPuzzleWord24.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord25.text[0];
		}
		for (int i = startpos; i < textPuzzleWord25.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord25.text.Length - 1)
			{
				textPuzzleWord25.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord26.text[0];
		}
		for (int i = startpos; i < textPuzzleWord26.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord26.text.Length - 1)
			{
				textPuzzleWord26.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
		if (IsHardLevel())
		{
			tmp += textPuzzleWord27.text[0];
		}
		for (int i = startpos; i < textPuzzleWord27.text.Length; ++i)
		{
			tmp += '_';
			if (i == textPuzzleWord27.text.Length - 1)
			{
				textPuzzleWord27.text = tmp;
				break;
			}
			tmp += ' ';
		}
		
		
		tmp = string.Empty;
	}

    private void ContinueStoredGame(int categoryIndex)
    {
        try
        {
            // Rebuilds the stored board from the level files, then reapplies saved progress;
            // failures fall back to the main menu with an error box.
            InitStoredLevelGame(categoryIndex);
			RestoreFoundWords();
        }
        catch (Exception e)
        {
			Debug.Log("ContinueStoredGame() exception: " + e.ToString());
			
			StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
				Globals.menuAdminBehavior.StartTransition(MenuAdminBehavior.MenuType.Gameplay, MenuAdminBehavior.MenuType.Main);
			}, AdminBehavior.DelayedActionType.Seconds, 0.6f));

			StartCoroutine(Globals.adminBehavior.DelayedCoroutine(delegate() {
				Globals.messageBoxBehavior.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText("ERROR OCCURED", string.Empty));
			}, AdminBehavior.DelayedActionType.Seconds, 0.8f));
			
            NorvitiaExceptionHandler.Instance.CrashLog("ContinueStoredGame() exception: " + e.Message, e.StackTrace, categoryIndex.ToString() + " - " + currentPuzzleLevelId.ToString());
        }

        dragStart = Vector2.zero;
        dragStartLetter = null;
    }
	
	private void RestoreFoundWords()
	{
        // Format: a count, then seven fields per word: index, word, reverse, start x, start y, end
        // x, end y. The string "0" restores nothing.
        string[] savedWords = Globals.savegame.savedGameplay.savedFoundWords.Split(","[0]);
        if (savedWords != null && kTools.IsValidString(savedWords[0], 1))
		{
			int counter = 0;
			int numWords = kTools.TryParseInt(savedWords[counter], 0);
			
			for (int i = 0; i < numWords; ++i)
			{
                // Word i's fields start after the count: for i = 1 they are fields 8 to 14.
                int n = i * 7;
                FoundWord newFoundWord;
                newFoundWord.index = kTools.TryParseInt(savedWords[n+1], -1);
                newFoundWord.word = savedWords[n+2].Trim();
                newFoundWord.reverse = bool.Parse(savedWords[n+3]);
                newFoundWord.startPos = new Vector2(kTools.TryParseFloat(savedWords[n+4], 0), kTools.TryParseFloat(savedWords[n+5], 0));
                newFoundWord.endPos = new Vector2(kTools.TryParseFloat(savedWords[n+6], 0), kTools.TryParseFloat(savedWords[n+7], 0));
				
                // Words are restored into slots 0, 1, 2 and so on, keeping the found words as the
                // prefix that other methods expect.
                foundWords[i] = newFoundWord;
				GrayOutFoundWord(newFoundWord);
				
				// PlaceWordHighlighter draws from dragStart and dragStartLetter, so they are set
				// to the word's first letter before each call.
				dragStart = new Vector2(Globals.letterManager.letters[(int)newFoundWord.startPos.x, (int)newFoundWord.startPos.y].gridX, Globals.letterManager.letters[(int)newFoundWord.startPos.x, (int)newFoundWord.startPos.y].gridY);
                dragStartLetter = Globals.letterManager.letters[(int)newFoundWord.startPos.x, (int)newFoundWord.startPos.y];
                PlaceWordHighlighter(newFoundWord);
			}
		}
	}
	
	private void InitStoredLevelGame(int categoryIndex)
	{
        // Stored levels always use the 11 by 11 board; only the word count differs, 27 for hard
        // levels and 9 otherwise.
        currentPuzzle.numWords = NUM_OF_WORDS_CURRENT_PUZZLE;
        currentPuzzle.maxWordLength = PUZZLE_WIDTH_MEDIUM;
        currentPuzzle.puzzleWidth = PUZZLE_WIDTH_MEDIUM;
        currentPuzzle.puzzleHeight = PUZZLE_HEIGHT_MEDIUM;
        currentPuzzle.tileWidth = TILE_WIDTH_MEDIUM;
        currentPuzzle.tileHeight = TILE_HEIGHT_MEDIUM;
        currentPuzzle.minWordLength = MIN_WORD_LENGTH_MEDIUM;
		// Stored games always show the list; hard levels hide it separately below, based on the
		// player's option.
		currentPuzzle.showAnswerWords = true;
		
        SetupLetters();

		StoredPuzzle theStoredGame = null;
		
		// -100 and -101 pick the single daily and hard groups, where the level id indexes their
		// level lists directly.
		if (currentPuzzleCategoryId == -100)
		{
			theStoredGame = storedCategoryDailyPuzzles.levels[currentPuzzleLevelId];
		}
		else if (currentPuzzleCategoryId == -101)
		{
			theStoredGame = storedHardLevels.levels[currentPuzzleLevelId];
		}
		else
		{
			theStoredGame = storedCategories[currentPuzzleCategoryId].levels[currentPuzzleLevelId];
		}
		
		int x = 0;
		int y = 0;
		// Letters fill row by row: index 12 lands on x = 1, y = 1 on an 11-wide board.
		for (int j = 0; j < theStoredGame.letters.Length; ++j)
		{
			currentPuzzle.letterBehaviors[x, y].textLetter.text = string.Empty + theStoredGame.letters[j];
			x++;
			if (x >= currentPuzzle.puzzleWidth)
			{
				x = 0;
				y++;
			}
		}

		// Sized by the current game's word count, which must not be smaller than the level's
		// stored word count.
		wordPlacement = new WordPlacement[currentPuzzle.numWords];
		for (int q = 0; q < theStoredGame.words.Length; ++q)
		{
			wordPlacement[q].word = theStoredGame.words[q].word;
			wordPlacement[q].startx = theStoredGame.words[q].startx;
			wordPlacement[q].starty = theStoredGame.words[q].starty;
			wordPlacement[q].endx = theStoredGame.words[q].endx;
			wordPlacement[q].endy = theStoredGame.words[q].endy;
			// Every placement of a stored level carries the category id, including -100 or -101.
			wordPlacement[q].categoryIndex = categoryIndex;

			// As on the custom continue path, only the two end tiles record the word index.
			currentPuzzle.letterBehaviors[wordPlacement[q].startx, wordPlacement[q].starty].wordPlacementIndex = q;
			currentPuzzle.letterBehaviors[wordPlacement[q].endx, wordPlacement[q].endy].wordPlacementIndex = q;

			tk2dTextMesh tmpRef = null;
			if (q == 0) tmpRef = textPuzzleWord1;
			if (q == 1) tmpRef = textPuzzleWord2;
			if (q == 2) tmpRef = textPuzzleWord3;
			if (q == 3) tmpRef = textPuzzleWord4;
			if (q == 4) tmpRef = textPuzzleWord5;
			if (q == 5) tmpRef = textPuzzleWord6;
			if (q == 6) tmpRef = textPuzzleWord7;
			if (q == 7) tmpRef = textPuzzleWord8;
			if (q == 8) tmpRef = textPuzzleWord9;
			if (q == 9) tmpRef = textPuzzleWord10;
			if (q == 10) tmpRef = textPuzzleWord11;
			if (q == 11) tmpRef = textPuzzleWord12;
			if (q == 12) tmpRef = textPuzzleWord13;
			if (q == 13) tmpRef = textPuzzleWord14;
			if (q == 14) tmpRef = textPuzzleWord15;
			if (q == 15) tmpRef = textPuzzleWord16;
			if (q == 16) tmpRef = textPuzzleWord17;
			if (q == 17) tmpRef = textPuzzleWord18;
			if (q == 18) tmpRef = textPuzzleWord19;
			if (q == 19) tmpRef = textPuzzleWord20;
			if (q == 20) tmpRef = textPuzzleWord21;
			if (q == 21) tmpRef = textPuzzleWord22;
			if (q == 22) tmpRef = textPuzzleWord23;
			if (q == 23) tmpRef = textPuzzleWord24;
			if (q == 24) tmpRef = textPuzzleWord25;
			if (q == 25) tmpRef = textPuzzleWord26;
			if (q == 26) tmpRef = textPuzzleWord27;
			
			wordPlacement[q].textRef = tmpRef;
		}
		
        if (currentPuzzle.numWords > 0) textPuzzleWord1.text = wordPlacement[0].word; else textPuzzleWord1.text = string.Empty;
        if (currentPuzzle.numWords > 1) textPuzzleWord2.text = wordPlacement[1].word; else textPuzzleWord2.text = string.Empty;
        if (currentPuzzle.numWords > 2) textPuzzleWord3.text = wordPlacement[2].word; else textPuzzleWord3.text = string.Empty;
        if (currentPuzzle.numWords > 3) textPuzzleWord4.text = wordPlacement[3].word; else textPuzzleWord4.text = string.Empty;
        if (currentPuzzle.numWords > 4) textPuzzleWord5.text = wordPlacement[4].word; else textPuzzleWord5.text = string.Empty;
        if (currentPuzzle.numWords > 5) textPuzzleWord6.text = wordPlacement[5].word; else textPuzzleWord6.text = string.Empty;
        if (currentPuzzle.numWords > 6) textPuzzleWord7.text = wordPlacement[6].word; else textPuzzleWord7.text = string.Empty;
        if (currentPuzzle.numWords > 7) textPuzzleWord8.text = wordPlacement[7].word; else textPuzzleWord8.text = string.Empty;
        if (currentPuzzle.numWords > 8) textPuzzleWord9.text = wordPlacement[8].word; else textPuzzleWord9.text = string.Empty;
        if (currentPuzzle.numWords > 9) textPuzzleWord10.text = wordPlacement[9].word; else textPuzzleWord10.text = string.Empty;
        if (currentPuzzle.numWords > 10) textPuzzleWord11.text = wordPlacement[10].word; else textPuzzleWord11.text = string.Empty;
        if (currentPuzzle.numWords > 11) textPuzzleWord12.text = wordPlacement[11].word; else textPuzzleWord12.text = string.Empty;
        if (currentPuzzle.numWords > 12) textPuzzleWord13.text = wordPlacement[12].word; else textPuzzleWord13.text = string.Empty;
        if (currentPuzzle.numWords > 13) textPuzzleWord14.text = wordPlacement[13].word; else textPuzzleWord14.text = string.Empty;
        if (currentPuzzle.numWords > 14) textPuzzleWord15.text = wordPlacement[14].word; else textPuzzleWord15.text = string.Empty;
        if (currentPuzzle.numWords > 15) textPuzzleWord16.text = wordPlacement[15].word; else textPuzzleWord16.text = string.Empty;
        if (currentPuzzle.numWords > 16) textPuzzleWord17.text = wordPlacement[16].word; else textPuzzleWord17.text = string.Empty;
        if (currentPuzzle.numWords > 17) textPuzzleWord18.text = wordPlacement[17].word; else textPuzzleWord18.text = string.Empty;
        if (currentPuzzle.numWords > 18) textPuzzleWord19.text = wordPlacement[18].word; else textPuzzleWord19.text = string.Empty;
        if (currentPuzzle.numWords > 19) textPuzzleWord20.text = wordPlacement[19].word; else textPuzzleWord20.text = string.Empty;
        if (currentPuzzle.numWords > 20) textPuzzleWord21.text = wordPlacement[20].word; else textPuzzleWord21.text = string.Empty;
        if (currentPuzzle.numWords > 21) textPuzzleWord22.text = wordPlacement[21].word; else textPuzzleWord22.text = string.Empty;
        if (currentPuzzle.numWords > 22) textPuzzleWord23.text = wordPlacement[22].word; else textPuzzleWord23.text = string.Empty;
        if (currentPuzzle.numWords > 23) textPuzzleWord24.text = wordPlacement[23].word; else textPuzzleWord24.text = string.Empty;
        if (currentPuzzle.numWords > 24) textPuzzleWord25.text = wordPlacement[24].word; else textPuzzleWord25.text = string.Empty;
        if (currentPuzzle.numWords > 25) textPuzzleWord26.text = wordPlacement[25].word; else textPuzzleWord26.text = string.Empty;
        if (currentPuzzle.numWords > 26) textPuzzleWord27.text = wordPlacement[26].word; else textPuzzleWord27.text = string.Empty;
		
		// Hard levels hide the list only when the player's option to show hard answers is off.
		if (IsHardLevel() && !Globals.savegame.showAnswerWordsHard)
		{
			// Hidden
			HidePuzzleWords();
		}
		
        // Sorts the words and animates the board; isPuzzleStateFinished becomes false here,
        // re-enabling input.
        FinishNewGameSetup();
	}

    // init once
    public void InitLetterBehaviorsFirstTime()
    {
		// Spawns all 121 tiles once into the gameplay pool and registers each with the letter
		// manager, which keeps the grid used by SetupLetters.
		if (hasInitLetterBehaviors)
		{
			return;
		}
        try
        {
			Transform trans = Globals.menuGameplay.poolLetters.transform;
            int cnt = 1;
            // Always spawns the full 11 by 11 grid; small games hide the extra tiles later instead
            // of spawning fewer.
            for (int x = 0; x < PUZZLE_WIDTH_MEDIUM; ++x)
            {
                for (int y = 0; y < PUZZLE_HEIGHT_MEDIUM; ++y)
                {
                    var tmp = Globals.menuGameplay.poolLetters.Spawn(Globals.menuGameplay.prefabLetter);
                    tmp.localPosition = new Vector3(0f, 0f, -0.2f);
                    tmp.parent = trans;
                    tmp.name = "Letter " + cnt;
                    var letterBehavior = tmp.gameObject.GetComponent<LetterBehavior>();
                    Globals.letterManager.AddLetterBehavior(letterBehavior);
                    cnt++;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Exception in MakeLetters: " + e.ToString());
            NorvitiaExceptionHandler.Instance.CrashLog("Exception in MakeLetters: " + e.Message, e.StackTrace);
        }
		
		// The flag is set even after an exception, so a failed spawn is not retried in the same
		// scene.
		hasInitLetterBehaviors = true;
    }

    private void SetupLetters()
    {
		// Positions the active grid, copies tile references into currentPuzzle, hides every
		// highlighter and empties foundWords; the board size and word count must already be set.
		textSelectedWord.text = string.Empty;
        // The letter manager lays out the grid for the given size before references are copied, so
        // tile positions match the board size.
        Globals.letterManager.SetLetterPositions(currentPuzzle.puzzleWidth, currentPuzzle.puzzleHeight);
        currentPuzzle.letterBehaviors = new LetterBehavior[currentPuzzle.puzzleWidth, currentPuzzle.puzzleHeight];
        for (int x = 0; x < currentPuzzle.puzzleWidth; ++x)
        {
            for (int y = 0; y < currentPuzzle.puzzleHeight; ++y)
            {
                // A missing tile means the pool was not set up; throwing lets the caller's catch
                // return to the menu.
                if (Globals.letterManager.letters[x, y] != null)
                {
                    currentPuzzle.letterBehaviors[x, y] = Globals.letterManager.letters[x, y];
                }
                else
                {
                    throw new Exception("InitNewGameLetters() letters[] is null: " + x + ", " + y);
                }
            }
        }

        // All 27 highlighters are hidden regardless of word count, so none from a previous hard
        // level stays visible.
        for (int i = 0; i < NUM_OF_WORDS_HARD; ++i)
        {
			if (wordHighlighters.Length <= i)
			{
				Debug.Log("InitNewGameLetters - Warning: wordHighlighters size is not large enough: " + i);
			}
			else if (wordHighlighters[i] != null && wordHighlighters[i].gameObject != null)
			{
            	wordHighlighters[i].gameObject.SetActive(false);
			}
        }

        // Every slot gets index -1, the marker CheckCorrectWord and CheckIfPuzzleFinished use for
        // an empty slot.
        foundWords = new FoundWord[currentPuzzle.numWords];
		for (int i = 0; i < foundWords.Length; ++i)
		{
			foundWords[i].index = -1;
		}
		
		// Small games lay out six words in two columns at x -100 and 100; rows sit at y 101, 65
		// and 29, 36 units apart.
		if (isSmallGame)
        {
            textPuzzleWord1.GetComponent<GuiAnchor>().anchorOffset = new Vector2(-100, 101);
            textPuzzleWord1.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord2.GetComponent<GuiAnchor>().anchorOffset = new Vector2(-100, 65);
            textPuzzleWord2.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord3.GetComponent<GuiAnchor>().anchorOffset = new Vector2(-100, 29);
            textPuzzleWord3.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord4.GetComponent<GuiAnchor>().anchorOffset = new Vector2(100, 29);
            textPuzzleWord4.GetComponent<GuiAnchor>().Setup();
	
            textPuzzleWord5.GetComponent<GuiAnchor>().anchorOffset = new Vector2(100, 65);
            textPuzzleWord5.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord6.GetComponent<GuiAnchor>().anchorOffset = new Vector2(100, 101);
            textPuzzleWord6.GetComponent<GuiAnchor>().Setup();
        }
		else
        {
            // Large layouts place nine columns of three at x -200 to 1400, 200 units apart,
            // covering all 27 slots.
            textPuzzleWord1.GetComponent<GuiAnchor>().anchorOffset = new Vector2(-200, 101);
            textPuzzleWord1.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord2.GetComponent<GuiAnchor>().anchorOffset = new Vector2(-200, 65);
            textPuzzleWord2.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord3.GetComponent<GuiAnchor>().anchorOffset = new Vector2(-200, 29);
            textPuzzleWord3.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord4.GetComponent<GuiAnchor>().anchorOffset = new Vector2(0, 29);
            textPuzzleWord4.GetComponent<GuiAnchor>().Setup();
	
            textPuzzleWord5.GetComponent<GuiAnchor>().anchorOffset = new Vector2(0, 65);
            textPuzzleWord5.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord6.GetComponent<GuiAnchor>().anchorOffset = new Vector2(0, 101);
            textPuzzleWord6.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord7.GetComponent<GuiAnchor>().anchorOffset = new Vector2(200, 29);
            textPuzzleWord7.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord8.GetComponent<GuiAnchor>().anchorOffset = new Vector2(200, 65);
            textPuzzleWord8.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord9.GetComponent<GuiAnchor>().anchorOffset = new Vector2(200, 101);
            textPuzzleWord9.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord10.GetComponent<GuiAnchor>().anchorOffset = new Vector2(400, 101);
            textPuzzleWord10.GetComponent<GuiAnchor>().Setup();
	
            textPuzzleWord11.GetComponent<GuiAnchor>().anchorOffset = new Vector2(400, 65);
            textPuzzleWord11.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord12.GetComponent<GuiAnchor>().anchorOffset = new Vector2(400, 29);
            textPuzzleWord12.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord13.GetComponent<GuiAnchor>().anchorOffset = new Vector2(600, 29);
            textPuzzleWord13.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord14.GetComponent<GuiAnchor>().anchorOffset = new Vector2(600, 65);
            textPuzzleWord14.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord15.GetComponent<GuiAnchor>().anchorOffset = new Vector2(600, 101);
            textPuzzleWord15.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord16.GetComponent<GuiAnchor>().anchorOffset = new Vector2(800, 29);
            textPuzzleWord16.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord17.GetComponent<GuiAnchor>().anchorOffset = new Vector2(800, 65);
            textPuzzleWord17.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord18.GetComponent<GuiAnchor>().anchorOffset = new Vector2(800, 101);
            textPuzzleWord18.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord19.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1000, 101);
            textPuzzleWord19.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord20.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1000, 65);
            textPuzzleWord20.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord21.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1000, 29);
            textPuzzleWord21.GetComponent<GuiAnchor>().Setup();
	
            textPuzzleWord22.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1200, 101);
            textPuzzleWord22.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord23.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1200, 65);
            textPuzzleWord23.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord24.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1200, 29);
            textPuzzleWord24.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord25.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1400, 101);
            textPuzzleWord25.GetComponent<GuiAnchor>().Setup();
	
            textPuzzleWord26.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1400, 65);
            textPuzzleWord26.GetComponent<GuiAnchor>().Setup();

            textPuzzleWord27.GetComponent<GuiAnchor>().anchorOffset = new Vector2(1400, 29);
            textPuzzleWord27.GetComponent<GuiAnchor>().Setup();
        }
    }

    private void FinishNewGameSetup()
    {
        // *** Sorter ordene:
        int i = 0;
        // Each swap restarts the scan at 0, so the loop ends only after a pass with no swaps,
        // leaving wordPlacement ordered by string.Compare; at least two words are needed since the
        // first comparison runs before the bound is tested.
        do
        {
            // After sorting, the wordPlacementIndex kept on tiles still holds draw-order
            // positions; within this class it is only compared against -1.
            if (string.Compare(wordPlacement[i].word, wordPlacement[i + 1].word) > 0)
            {
                var temp = wordPlacement[i];
                wordPlacement[i] = wordPlacement[i + 1];
                wordPlacement[i + 1] = temp;
                i = 0;
            }
            else
            {
                i++;
            }
        } while (i + 1 < currentPuzzle.numWords);

        // *** Viser evt. små eller store brikker:
		if (Globals.gameBehavior.isCustomGame && Globals.savegame.customGameSize == 0)
		{
			// Small custom games hide every tile outside the active 8 by 8 area of the 121 spawned
			// tiles.
			for (int x = 0; x < PUZZLE_WIDTH_MEDIUM; ++x)
			{
				for (int y = 0; y < PUZZLE_HEIGHT_MEDIUM; ++y)
				{
					if (x >= currentPuzzle.puzzleWidth || y >= currentPuzzle.puzzleHeight)
					{
						Globals.letterManager.letters[x, y].gameObject.SetActive(false);
					}
				}
			}
		}
        else
        {
            // Any other game reactivates tiles with x or y of 8 or more that an earlier small game
            // hid.
            for (int x = 0; x < currentPuzzle.puzzleWidth; ++x)
            {
                for (int y = 0; y < currentPuzzle.puzzleHeight; ++y)
                {
                    if (x >= PUZZLE_WIDTH_SMALL || y >= PUZZLE_HEIGHT_SMALL)
                    {
                        Globals.letterManager.letters[x, y].gameObject.SetActive(true);
                    }
                }
            }
        }

        // Resets every slot to the unfound colour, including slots left empty.
        textPuzzleWord1.color = currentColorTheme.wordListLetters;
        textPuzzleWord2.color = currentColorTheme.wordListLetters;
        textPuzzleWord3.color = currentColorTheme.wordListLetters;
        textPuzzleWord4.color = currentColorTheme.wordListLetters;
        textPuzzleWord5.color = currentColorTheme.wordListLetters;
        textPuzzleWord6.color = currentColorTheme.wordListLetters;
        textPuzzleWord7.color = currentColorTheme.wordListLetters;
        textPuzzleWord8.color = currentColorTheme.wordListLetters;
        textPuzzleWord9.color = currentColorTheme.wordListLetters;
        textPuzzleWord10.color = currentColorTheme.wordListLetters;
        textPuzzleWord11.color = currentColorTheme.wordListLetters;
        textPuzzleWord12.color = currentColorTheme.wordListLetters;
        textPuzzleWord13.color = currentColorTheme.wordListLetters;
        textPuzzleWord14.color = currentColorTheme.wordListLetters;
        textPuzzleWord15.color = currentColorTheme.wordListLetters;
        textPuzzleWord16.color = currentColorTheme.wordListLetters;
        textPuzzleWord17.color = currentColorTheme.wordListLetters;
        textPuzzleWord18.color = currentColorTheme.wordListLetters;
        textPuzzleWord19.color = currentColorTheme.wordListLetters;
        textPuzzleWord20.color = currentColorTheme.wordListLetters;
        textPuzzleWord21.color = currentColorTheme.wordListLetters;
        textPuzzleWord22.color = currentColorTheme.wordListLetters;
        textPuzzleWord23.color = currentColorTheme.wordListLetters;
        textPuzzleWord24.color = currentColorTheme.wordListLetters;
        textPuzzleWord25.color = currentColorTheme.wordListLetters;
        textPuzzleWord26.color = currentColorTheme.wordListLetters;
        textPuzzleWord27.color = currentColorTheme.wordListLetters;

        // Each tile shrinks to zero and grows back in 0.5 s, delayed 0.005 s per tile, so the
        // 121st tile starts after 0.605 s.
        int cnt = 0;
        for (int x = 0; x < currentPuzzle.puzzleWidth; ++x)
        {
            for (int y = 0; y < currentPuzzle.puzzleHeight; ++y)
            {
                if (currentPuzzle.letterBehaviors[x, y] != null)
                {
                    cnt++;
					
					currentPuzzle.letterBehaviors[x, y].trans.localScale = Vector3.zero;
					currentPuzzle.letterBehaviors[x, y].trans.DOScale(Vector3.one, 0.5f).SetDelay(0.005f * cnt);
                }
            }
        }
        
        isPuzzleStateFinished = false;
	}
	
	private int InitNewGameLetters(bool isPreGenerating = false)
	{
        int rand;
        // Ticks are cast to int, keeping only the low 32 bits; the pre-generating path adds a
        // counter so calls within the same tick differ.
        if (isPreGenerating)
        {
            rand = (int)DateTime.Now.Ticks + preGenerationCounter;
            preGenerationCounter += Time.frameCount;
        }
        else
        {
            rand = (int)DateTime.Now.Ticks;
        }

        kTools.RandomSeed(rand);

        // Pre-generation reseeds once more with a value between 100 and 2,000,000,000, and that
        // second value is what the method returns.
        if (isPreGenerating)
        {
            rand = kTools.Random(100, 2000000000);
            kTools.RandomSeed(rand);
        }
		
        // Board size and word count come from the saved custom size; SetupLetters below depends on
        // them.
        SetCurrentCustomPuzzleConstValues();
        currentPuzzle.showAnswerWords = !Globals.savegame.GetSetHideAnswerWords;
        wordPlacement = new WordPlacement[currentPuzzle.numWords];

        // Hides the live drag highlighter left from any earlier game.
        highlightImage.gameObject.SetActive(false);
        SetupLetters();
        
        string[] words = new string[currentPuzzle.numWords];
        int[] wordsCategoryIndex = new int[currentPuzzle.numWords];
        
		// Holds the accepted draws so AllWordsInPuzzleValid can reject duplicates and words
		// containing each other.
		List<UsedWord> usedWords = new List<UsedWord>(currentPuzzle.numWords);
        for (int i = 0; i < currentPuzzle.numWords; i++)
        {
            int word;
            int catIndex = -1;
            
            // Redraws until a word passes AllWordsInPuzzleValid; for custom games a new random set
            // is chosen on every draw.
            do
            {
                if (isCustomGame)
                {
                    currentPuzzleCollection = GetRandomWordCategory(out catIndex);
                }
                word = kTools.Random(0, currentPuzzleCollection.words.Count - 1);
            } while (!AllWordsInPuzzleValid(word, usedWords, i, isPreGenerating));
            
            // The set reference is stored alongside the index because the index alone is ambiguous
            // across sets.
            usedWords.Add(new UsedWord(word, currentPuzzleCollection));
            words[i] = currentPuzzleCollection.words[word];
            wordsCategoryIndex[i] = catIndex;
        }

        // Board attempts with the same word list; after 50 failed boards the method starts over
        // with new words.
        int newGameAttempts = 0; // number of tries so far at making a new game board
        int x = 0;
        int y = 0;

		bool restartBoard = true;
		// Each pass resets the direction quotas and clears the board; a pass that cannot place a
		// word sets restartBoard and breaks out to run again.
		while (restartBoard)
		{
		restartBoard = false;
        // Quotas split the words by direction: a large board with 3 horizontal words gets 9 − 3 −
        // 1 − 1 = 4 vertical ones.
        int straights = kTools.Random(3, 4);         // # of horizontal words
        int reversed = 1;       // # of upward diagonal words
        int diagonalsDown = 1;  // # of downward diagonal words
        int verticals = currentPuzzle.numWords - straights - reversed - diagonalsDown;        // # of vertical words
        int reversedMax = kTools.Random(1, 2);
        int everyXReverseWord = 10;
		
		// Size 1 is the large board; difficulty sets how many words may run backwards and the odds
		// of each one doing so: everyXReverseWord 3 means a draw from 0 to 3 must be 0, and 0
		// makes every word reversible.
		if (Globals.savegame.customGameSize == 1)
		{
			switch (Globals.savegame.customGameDifficulty)
		    {
		    case 0: reversedMax = 0; everyXReverseWord = 10; break;
		    case 1: reversedMax = kTools.Random(2, 3); everyXReverseWord = 3; break;
		    case 2: reversedMax = kTools.Random(5, 6); everyXReverseWord = 1; break;
		    case 3: reversedMax = currentPuzzle.numWords; everyXReverseWord = 0; break;
		    }
		}
		else
		{
			// Small boards use 2 or 3 horizontal words, so six words leave 2 or 1 vertical after
			// the two diagonals.
			straights = kTools.Random(2, 3);         // # of horizontal words
			reversed = 1;       // # of upward diagonal words
			diagonalsDown = 1;  // # of downward diagonal words
			verticals = currentPuzzle.numWords - straights - reversed - diagonalsDown;        // # of vertical words
		
			switch (Globals.savegame.customGameDifficulty)
		    {
		    case 0: reversedMax = 0; everyXReverseWord = 10; break;
		    case 1: reversedMax = kTools.Random(1, 2); everyXReverseWord = 3; break;
		    case 2: reversedMax = kTools.Random(4, 5); everyXReverseWord = 1; break;
		    case 3: reversedMax = currentPuzzle.numWords; everyXReverseWord = 0; break;
		    }
		}

        newGameAttempts++;
        // Clearing every tile and its word index lets the overlap test treat the board as empty
        // for this pass.
        for (x = 0; x < currentPuzzle.puzzleWidth; ++x)
        {
            for (y = 0; y < currentPuzzle.puzzleHeight; ++y)
            {
                currentPuzzle.letterBehaviors[x, y].textLetter.text = string.Empty;
                currentPuzzle.letterBehaviors[x, y].wordPlacementIndex = -1;
            }
        }

		int tries = 0;
        // Words are placed in draw order; retryWord repeats one word with a newly drawn direction.
        for (int i = 0; i < words.Length; ++i)
        {
            tries = 0;
			string word = words[i];
			bool retryWord = true;
			// Each retry draws a new type and reverse flag and spends one of the word's tries.
			while (retryWord)
			{
			retryWord = false;
	        // type 1-3 for a horizontal word, 4-6 for a vertical word, 7 for a diagonal word up, 8 for a diagonal word down
	        int type;
	        do
	        {
	            // Types 1–3 are horizontal, 4–6 vertical, 7 and 8 diagonal, so a straight
	            // direction is three times as likely as a given diagonal one until its quota runs
	            // out.
	            type = kTools.Random(1, 8);
	        }
	        while ((type < 4 && straights < 1) ||
	               (type > 3 && type < 7 && verticals < 1) ||
	               (type == 7 && reversed < 1) ||
	               (type == 8 && diagonalsDown < 1));

	        // A word can run backwards only while reversedMax allows it, except when
	        // everyXReverseWord is 0, where the draw always succeeds but a spent reversedMax still
	        // forbids it.
	        bool isReverse = false;
	        if (reversedMax > 0 || everyXReverseWord == 0)
	        {
	            isReverse = kTools.Random(0, everyXReverseWord) == 0;
	            if (reversedMax < 1)
	                isReverse = false;
	        }

	        bool hasPlacedWord = false;
	        tries++;
	        int startXPos = 0;
	        int startYPos = 0;
	        // Each direction gets up to 10 random positions before the word counts as a failed
	        // try.
	        int maxLetterTries = 10;
            tk2dTextMesh currentWordTextMesh = null;
            
            // Slots follow the draw order, word i going to textPuzzleWord(i+1).
            switch (i)
            {
                case 0 : currentWordTextMesh = textPuzzleWord1; break;
                case 1 : currentWordTextMesh = textPuzzleWord2; break;
                case 2 : currentWordTextMesh = textPuzzleWord3; break;
                case 3 : currentWordTextMesh = textPuzzleWord4; break;
                case 4 : currentWordTextMesh = textPuzzleWord5; break;
                case 5 : currentWordTextMesh = textPuzzleWord6; break;
                case 6 : currentWordTextMesh = textPuzzleWord7; break;
                case 7 : currentWordTextMesh = textPuzzleWord8; break;
                case 8 : currentWordTextMesh = textPuzzleWord9; break;
                case 9 : currentWordTextMesh = textPuzzleWord10; break;
                case 10 : currentWordTextMesh = textPuzzleWord11; break;
                case 11 : currentWordTextMesh = textPuzzleWord12; break;
                case 12 : currentWordTextMesh = textPuzzleWord13; break;
                case 13 : currentWordTextMesh = textPuzzleWord14; break;
                case 14 : currentWordTextMesh = textPuzzleWord15; break;
                case 15 : currentWordTextMesh = textPuzzleWord16; break;
                case 16 : currentWordTextMesh = textPuzzleWord17; break;
                case 17 : currentWordTextMesh = textPuzzleWord18; break;
                case 18 : currentWordTextMesh = textPuzzleWord19; break;
                case 19 : currentWordTextMesh = textPuzzleWord20; break;
                case 20 : currentWordTextMesh = textPuzzleWord21; break;
                case 21 : currentWordTextMesh = textPuzzleWord22; break;
                case 22 : currentWordTextMesh = textPuzzleWord23; break;
                case 23 : currentWordTextMesh = textPuzzleWord24; break;
                case 24 : currentWordTextMesh = textPuzzleWord25; break;
                case 25 : currentWordTextMesh = textPuzzleWord26; break;
                case 26 : currentWordTextMesh = textPuzzleWord27; break;
                default : Debug.Log("InitNewGameLetters - Warning: Too many words in puzzle: " + i); break;
            }
            
	        // A position fails only on a tile already holding a different letter, so words may
	        // cross where they share a letter.
	        for (int letterTries = 0; letterTries < maxLetterTries; ++letterTries)
	        {
	            hasPlacedWord = true;
	            if (type == 1 || type == 2 || type == 3)
	            {
	                // A backwards word starts at a column of at least length − 1 and runs left: a
	                // 5-letter word starts at 4 to 10 and ends at 0 to 6.
	                y = kTools.Random(0, currentPuzzle.puzzleWidth - 1);
	                if (isReverse)
	                {
	                    startXPos = kTools.Random(word.Length - 1, currentPuzzle.puzzleWidth - 1);
	                }
	                else
	                {
	                    startXPos = kTools.Random(0, currentPuzzle.puzzleWidth - word.Length);
	                }

	                hasPlacedWord = true;
	                for (int n = 0; n < word.Length; ++n)
	                {
	                    int newN = isReverse ? -n : n;
						
	                    // The tile test uses the letter at the same offset n of the word, so
	                    // crossings must agree letter by letter.
	                    if (kTools.IsAlphaNumeric(currentPuzzle.letterBehaviors[startXPos + newN, y].textLetter.text, false) && 
						    currentPuzzle.letterBehaviors[startXPos + newN, y].textLetter.text[0] != word[n])
	                    {
	                        hasPlacedWord = false;
	                        break;
	                    }
	                }

	                if (hasPlacedWord)
	                {
	                    // Start is the tile holding word[0], also for backwards words, so the
	                    // start can lie right of or below the end.
	                    wordPlacement[i].startx = startXPos;
	                    wordPlacement[i].starty = y;
						
	                    for (int n = 0; n < word.Length; ++n)
	                    {
							int newN = isReverse ? -n : n;
							
	                        currentPuzzle.letterBehaviors[startXPos + newN, y].textLetter.text = string.Empty + word[n];
	                        currentPuzzle.letterBehaviors[startXPos + newN, y].wordPlacementIndex = i;
							wordPlacement[i].textRef = currentWordTextMesh;
							
	                        if (n == word.Length - 1)
	                        {
	                            wordPlacement[i].endx = startXPos + newN;
	                            wordPlacement[i].endy = y;
	                        }
	                    }
						
		                // Quotas shrink only on success, so failed attempts do not use up a
		                // direction.
		                straights--;
		                if (isReverse)
		                    reversedMax--;
	                }
	            }
	            else if (type == 4 || type == 5 || type == 6)
	            {
	                // A vertical word fixes a column and varies the row, with backwards words
	                // running upward from a start of at least length − 1.
	                x = kTools.Random(0, currentPuzzle.puzzleHeight - 1);
	                if (isReverse)
	                {
	                    startYPos = kTools.Random(word.Length - 1, currentPuzzle.puzzleHeight - 1);
	                }
	                else
	                {
	                    startYPos = kTools.Random(0, currentPuzzle.puzzleHeight - word.Length);
	                }
	                
	                hasPlacedWord = true;
	                for (int n = 0; n < word.Length; ++n)
	                {
	                    int newN = isReverse ? -n : n;
						
	                    if (kTools.IsAlphaNumeric(currentPuzzle.letterBehaviors[x, startYPos + newN].textLetter.text, false) && 
						    currentPuzzle.letterBehaviors[x, startYPos + newN].textLetter.text[0] != word[n])
	                    {
	                        hasPlacedWord = false;
	                        break;
	                    }
	                }

	                if (hasPlacedWord)
	                {
	                    wordPlacement[i].startx = x;
	                    wordPlacement[i].starty = startYPos;						
						
	                    for (int n = 0; n < word.Length; ++n)
	                    {
							int newN = isReverse ? -n : n;
							
	                        currentPuzzle.letterBehaviors[x, startYPos + newN].textLetter.text = string.Empty + word[n];
	                        currentPuzzle.letterBehaviors[x, startYPos + newN].wordPlacementIndex = i;
							wordPlacement[i].textRef = currentWordTextMesh;
							
	                        if (n == word.Length - 1)
	                        {
	                            wordPlacement[i].endx = x;
	                            wordPlacement[i].endy = startYPos + newN;
	                        }
	                    }
						
	                    verticals--;
	                    if (isReverse)
	                        reversedMax--;
	                }
	            }
	            else if (type == 7)
	            {
	                // Type 7 runs with x and y moving opposite ways: forward from a low row toward
	                // row 0 while x grows, backwards the reverse.
	                if (isReverse)
	                {
	                    startXPos = kTools.Random(word.Length - 1, currentPuzzle.puzzleWidth - 1);
	                    startYPos = kTools.Random(0, currentPuzzle.puzzleHeight - word.Length);
	                }
	                else
	                {
	                    startYPos = kTools.Random(word.Length - 1, currentPuzzle.puzzleHeight - 1);
	                    startXPos = kTools.Random(0, currentPuzzle.puzzleWidth - word.Length);
	                }
					
	                hasPlacedWord = true;
	                // The second offset has the opposite sign to the first, which gives the
	                // anti-diagonal direction.
	                for (int n = 0; n < word.Length; ++n)
	                {
	                    int newN = isReverse ? -n : n;
	                    int newN2 = isReverse ? n : -n;

	                    if (kTools.IsAlphaNumeric(currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].textLetter.text, false) && 
						    currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].textLetter.text[0] != word[n])
	                    {
	                        hasPlacedWord = false;
	                        break;
	                    }
	                }

	                if (hasPlacedWord)
	                {
	                    wordPlacement[i].startx = startXPos;
	                    wordPlacement[i].starty = startYPos;
						
	                    for (int n = 0; n < word.Length; ++n)
	                    {
	                        int newN = isReverse ? -n : n;
	                        int newN2 = isReverse ? n : -n;

	                        currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].textLetter.text = string.Empty + word[n];
							currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].wordPlacementIndex = i;
							wordPlacement[i].textRef = currentWordTextMesh;
							
	                        if (n == word.Length - 1)
	                        {
	                            wordPlacement[i].endx = startXPos + newN;
	                            wordPlacement[i].endy = startYPos + newN2;
	                        }
	                    }
						
	                    reversed--;
	                    if (isReverse)
	                        reversedMax--;
	                }
	            }
	            else if (type == 8)
	            {
	                // Type 8 moves x and y together: both grow forward and both shrink backwards,
	                // so backwards starts need room of length − 1 on both axes.
	                if (isReverse)
	                {
	                    startYPos = kTools.Random(word.Length - 1, currentPuzzle.puzzleHeight - 1);
	                    startXPos = kTools.Random(word.Length - 1, currentPuzzle.puzzleWidth - 1);
	                }
	                else
	                {
	                    startXPos = kTools.Random(0, currentPuzzle.puzzleWidth - word.Length);
	                    startYPos = kTools.Random(0, currentPuzzle.puzzleHeight - word.Length);
	                }

	                hasPlacedWord = true;
	                for (int n = 0; n < word.Length; ++n)
	                {
	                    int newN = isReverse ? -n : n;
	                    int newN2 = isReverse ? -n : n;

	                    if (kTools.IsAlphaNumeric(currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].textLetter.text, false) && 
						    currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].textLetter.text[0] != word[n])
	                    {
	                        hasPlacedWord = false;
	                        break;
	                    }
	                }

	                if (hasPlacedWord)
	                {
	                    wordPlacement[i].startx = startXPos;
	                    wordPlacement[i].starty = startYPos;
						
	                    for (int n = 0; n < word.Length; ++n)
	                    {
	                        int newN = isReverse ? -n : n;
	                        int newN2 = isReverse ? -n : n;

	                        currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].textLetter.text = string.Empty + word[n];
							currentPuzzle.letterBehaviors[startXPos + newN, startYPos + newN2].wordPlacementIndex = i;
							wordPlacement[i].textRef = currentWordTextMesh;
							
	                        if (n == word.Length - 1)
	                        {
	                            wordPlacement[i].endx = startXPos + newN;
	                            wordPlacement[i].endy = startYPos + newN2;
	                        }
	                    }
						
		                diagonalsDown--;
		                if (isReverse)
		                    reversedMax--;
	                }
	            }

	            // The word and its category are recorded only once a position succeeds, so a
	            // failed board leaves no half-filled entry.
	            if (hasPlacedWord)
	            {
					wordPlacement[i].word = word;
					wordPlacement[i].categoryIndex = wordsCategoryIndex[i];
	                break;
	            }
	        }

	        // Escalation on failure: retry the word (20 tries on small boards, 80 on large), then
	        // rebuild the board with the same words (up to 50 boards), then recurse with a new
	        // word list.
	        if (!hasPlacedWord)
	        {
                int maxForLargeGame = 80;
                
				if (tries < (Globals.savegame.customGameSize == 1 ? maxForLargeGame : 20))
				{
	                retryWord = true;
	                continue;
				}
				
	            // Restarting the board keeps the chosen words, so only placement is repeated.
	            if (newGameAttempts < 50)
	            {
	                restartBoard = true;
	                break;
	            }
				
	            recursiveCounter++;
	            if (recursiveCounter > 20)
	            {
	                // Each recursion draws a fresh word list; the counter survives recursion, so
	                // more than 20 regenerations in one start throws to the caller.
	                throw new Exception("Too many recursive calls to InitNewGameLetters (1): " + currentPuzzle.puzzleWidth);
	            }
				
	            // Restart function and try to make a new puzzle
	            return InitNewGameLetters(isPreGenerating);
	        }
			}

			// Leaves the word loop early so the outer while clears the board and retries.
			if (restartBoard)
			{
				break;
			}
		}
		}
        
        // *** Fix the rest of the letters
	    for (x = 0; x < currentPuzzle.puzzleWidth; ++x)
	    {
	        // Tiles not covered by a word get a letter from GetRandomLetter, weighted toward
	        // common letters.
	        for (y = 0; y < currentPuzzle.puzzleHeight; ++y)
	        {
	            if (!kTools.IsAlphaNumeric(currentPuzzle.letterBehaviors[x, y].textLetter.text, false))
	            {
                    char newChar = GetRandomLetter();
                    currentPuzzle.letterBehaviors[x, y].textLetter.text = string.Empty + newChar;
                }
            }
        }

        // The list shows draw order because the words array is used here, before
        // FinishNewGameSetup sorts wordPlacement.
        if (currentPuzzle.numWords > 0) textPuzzleWord1.text = words[0]; else textPuzzleWord1.text = string.Empty;
        if (currentPuzzle.numWords > 1) textPuzzleWord2.text = words[1]; else textPuzzleWord2.text = string.Empty;
        if (currentPuzzle.numWords > 2) textPuzzleWord3.text = words[2]; else textPuzzleWord3.text = string.Empty;
        if (currentPuzzle.numWords > 3) textPuzzleWord4.text = words[3]; else textPuzzleWord4.text = string.Empty;
        if (currentPuzzle.numWords > 4) textPuzzleWord5.text = words[4]; else textPuzzleWord5.text = string.Empty;
        if (currentPuzzle.numWords > 5) textPuzzleWord6.text = words[5]; else textPuzzleWord6.text = string.Empty;
        if (currentPuzzle.numWords > 6) textPuzzleWord7.text = words[6]; else textPuzzleWord7.text = string.Empty;
        if (currentPuzzle.numWords > 7) textPuzzleWord8.text = words[7]; else textPuzzleWord8.text = string.Empty;
        if (currentPuzzle.numWords > 8) textPuzzleWord9.text = words[8]; else textPuzzleWord9.text = string.Empty;
        if (currentPuzzle.numWords > 9) textPuzzleWord10.text = words[9]; else textPuzzleWord10.text = string.Empty;
        if (currentPuzzle.numWords > 10) textPuzzleWord11.text = words[10]; else textPuzzleWord11.text = string.Empty;
        if (currentPuzzle.numWords > 11) textPuzzleWord12.text = words[11]; else textPuzzleWord12.text = string.Empty;
        if (currentPuzzle.numWords > 12) textPuzzleWord13.text = words[12]; else textPuzzleWord13.text = string.Empty;
        if (currentPuzzle.numWords > 13) textPuzzleWord14.text = words[13]; else textPuzzleWord14.text = string.Empty;
        if (currentPuzzle.numWords > 14) textPuzzleWord15.text = words[14]; else textPuzzleWord15.text = string.Empty;
        if (currentPuzzle.numWords > 15) textPuzzleWord16.text = words[15]; else textPuzzleWord16.text = string.Empty;
        if (currentPuzzle.numWords > 16) textPuzzleWord17.text = words[16]; else textPuzzleWord17.text = string.Empty;
        if (currentPuzzle.numWords > 17) textPuzzleWord18.text = words[17]; else textPuzzleWord18.text = string.Empty;
        if (currentPuzzle.numWords > 18) textPuzzleWord19.text = words[18]; else textPuzzleWord19.text = string.Empty;
        if (currentPuzzle.numWords > 19) textPuzzleWord20.text = words[19]; else textPuzzleWord20.text = string.Empty;
        if (currentPuzzle.numWords > 20) textPuzzleWord21.text = words[20]; else textPuzzleWord21.text = string.Empty;
        if (currentPuzzle.numWords > 21) textPuzzleWord22.text = words[21]; else textPuzzleWord22.text = string.Empty;
        if (currentPuzzle.numWords > 22) textPuzzleWord23.text = words[22]; else textPuzzleWord23.text = string.Empty;
        if (currentPuzzle.numWords > 23) textPuzzleWord24.text = words[23]; else textPuzzleWord24.text = string.Empty;
        if (currentPuzzle.numWords > 24) textPuzzleWord25.text = words[24]; else textPuzzleWord25.text = string.Empty;
        if (currentPuzzle.numWords > 25) textPuzzleWord26.text = words[25]; else textPuzzleWord26.text = string.Empty;
        if (currentPuzzle.numWords > 26) textPuzzleWord27.text = words[26]; else textPuzzleWord27.text = string.Empty;
        
		// Hidden mode for custom games comes from the saved option applied above.
		if (isCustomGame && !currentPuzzle.showAnswerWords)
		{
			HidePuzzleWords();
		}

        // Remove potentially invalid words
        int replacedInvalidWords = 1;
        // ReplaceInvalidWordsInBoard changes one letter per call and returns 1, so the loop
        // repeats full scans until a scan finds nothing.
        while (replacedInvalidWords == 1)
        {
            replacedInvalidWords = ReplaceInvalidWordsInBoard();
        }
        if (replacedInvalidWords == -1)
        {
            recursiveCounter++;
            if (recursiveCounter > 20)
            {
                throw new Exception("Too many recursive calls to InitNewGameLetters (2): " + currentPuzzle.puzzleWidth + ", " + puzzleSets.Count);
            }
            return InitNewGameLetters(isPreGenerating);
        }
			
		// Sorting and tile setup happen after all letters are final.
		FinishNewGameSetup();
		
		// The seed used for this board; a nested regeneration returns its own seed instead.
		return rand;
	}
	
	public int GetPuzzleSetHash(string theId)
	{
		// Matches the name ID against stored categories by trimmed text; custom set names carry
		// the "PZ " prefix, as the level-file headers must, and 0 is returned when no stored
		// category matches.
		for (int i = 0; i < Globals.gameBehavior.storedCategories.Count; ++i)
		{
			if (Globals.gameBehavior.storedCategories[i].categoryID.Trim().Equals(theId.Trim()))
			{
				return Globals.gameBehavior.storedCategories[i].categoryHashID;
			}
		}
		
		return 0;
	}

    public PuzzleSet GetRandomWordCategory(out int categoryIndex)
    {
        // Draws sets at random until one is both available and enabled, so at least one set must
        // qualify or the loop never ends.
        PuzzleSet result = null;
        categoryIndex = -1;
        while (result == null)
        {
            int i = kTools.Random(0, puzzleSets.Count - 1);
			// A set with no stored category gets hash 0, which CheckCategoryAvailability never
			// locks.
			if (!Globals.gameBehavior.CheckCategoryAvailability(GetPuzzleSetHash(Globals.gameBehavior.puzzleSets[i].nameID)))
			{
				continue;
			}
			
            if (puzzleSets[i].enabledInCustom)
            {
                result = puzzleSets[i];
                categoryIndex = i;
            }
        }
        return result;
    }

    public void CurrentSelectedWord()
    {
        // Builds the text under the current drag, stores it as the release candidate when long
        // enough, and may flash the highlighter when it matches an unfound word.
        if (dragStart != -Vector2.one && dragCurrent != -Vector2.one)
        {
            // Selections that are neither straight nor at 45 degrees are ignored: from (1,1) to
            // (3,4) the steps are 2 and 3, so nothing changes.
            if ((int)dragStart.x != (int)dragCurrent.x && (int)dragStart.y != (int)dragCurrent.y &&
                Mathf.Abs(dragStart.x - dragCurrent.x) != Mathf.Abs(dragStart.y - dragCurrent.y))
            {
                return;
            }

            string currentlySelectedWord = string.Empty;
            int startx = 0;
            int starty = 0;
            int endx = 0;
            int endy = 0;

            startx = (int)dragStart.x;
            starty = (int)dragStart.y;
            endx = (int)dragCurrent.x;
            endy = (int)dragCurrent.y;

            // Steps one tile per axis toward the end: from (2,3) to (5,6) it reads (2,3), (3,4),
            // (4,5), (5,6) for four letters.
            int x = startx;
            int y = starty;
            bool hasPassedEnd = false;
            while (!hasPassedEnd)
            {
                hasPassedEnd = true;
                
				// Only the first character of each tile's text is used.
				currentlySelectedWord += currentPuzzle.letterBehaviors[x, y].textLetter.text[0];
				
                if (x < endx)
                {
                    x++;
                    hasPassedEnd = false;
                }
                else if (x > endx)
                {
                    x--;
                    hasPassedEnd = false;
                }

                if (y < endy)
                {
                    y++;
                    hasPassedEnd = false;
                }
                else if (y > endy)
                {
                    y--;
                    hasPassedEnd = false;
                }
            }
            
            // Only selections of at least minWordLength letters become the candidate checked on
            // release; a shorter one clears it.
            if (kTools.IsValidString(currentlySelectedWord, currentPuzzle.minWordLength))
            {
                currentFoundWord.word = currentlySelectedWord;
                currentFoundWord.startPos = dragStart;
                currentFoundWord.endPos = dragCurrent;
            }
            else
            {
                currentFoundWord.word = string.Empty;
                textSelectedWord.color = currentColorTheme.selectedWord;
            }
            
            // The flash plays only when the shown text changes, so holding the same selection does
            // not restart the tween every frame.
            if (Globals.savegame.optionsEnableFlashSelection && kTools.IsValidString(currentlySelectedWord, 4) && !currentlySelectedWord.Equals(textSelectedWord.text))
            {
                // onlyCheck returns 1 for a match not yet found and -1 otherwise, and registers
                // nothing.
                if (CheckCorrectWord(currentlySelectedWord, true) == 1)
                {
                    markerSeq = DOTween.Sequence();
                    markerSeq.Append(highlightImage.DOColor(currentColorTheme.highlighterCorrectFlash, 0.9f));
                    markerSeq.OnComplete(delegate() {
                        markerSeq = null;
                    });
                    markerSeq.Play();
                    textSelectedWord.color = Color.yellow;
                }
                else
                {
                    markerSeq = DOTween.Sequence();
                    markerSeq.Append(highlightImage.DOColor(currentColorTheme.highlighterSelected, 0.55f));
                    markerSeq.OnComplete(delegate() {
                        markerSeq = null;
                    });
                    markerSeq.Play();
                    textSelectedWord.color = currentColorTheme.selectedWord;
                }
            }
            
            // Written last so the next call can compare against it.
            textSelectedWord.text = currentlySelectedWord;
        }
    }

    // returns index of word in list if found
    private int CheckCorrectWord(string word, bool onlyCheck = false, bool isSecondCheck = false)
    {
        // Returns the foundWords slot the word was stored in, 1 or -1 when only checking, or -1
        // when there is no new match; without onlyCheck, a matched word is added to foundWords.
        if (wordPlacement != null)
        {
            var wordFound = new FoundWord();
            wordFound.index = -1;
            for (int i = 0; i < wordPlacement.Length; ++i)
            {
                // Matching ignores case; both the selection and its reverse are tried, so dragging
                // a word backwards still counts.
                if (word.ToUpper().Equals(wordPlacement[i].word.ToUpper()))
                {
                    wordFound.index = i;
                    wordFound.word = word;
                    wordFound.reverse = false;
                    break;
                }

                // For "TAC" the reversed text is "CAT"; wordFound.word then holds the word as
                // placed rather than as dragged.
                string reversedWord = string.Empty;
                for (int j = 1; j <= word.Length; ++j)
                {
                    reversedWord += word[word.Length - j];
                }

                if (reversedWord.ToUpper().Equals(wordPlacement[i].word.ToUpper()))
                {
                    wordFound.index = i;
                    wordFound.word = reversedWord;
                    wordFound.reverse = true;
                    break;
                }
            }
			
            // One retry without the last letter absorbs a drag that overshoots by a tile: "TIGERS"
            // fails, then "TIGER" is tried.
            if (!onlyCheck && wordFound.index == -1 && !isSecondCheck && word.Length > 2)
            {
                return CheckCorrectWord(word.Substring(0, word.Length - 1), false, true);
            }

            if (wordFound.index != -1)
            {
                // Positions come from currentFoundWord, so callers must set it before calling, as
                // HighlightNotFoundWord does.
                wordFound.startPos = currentFoundWord.startPos;
                wordFound.endPos = currentFoundWord.endPos;
                bool isAlreadyFound = false;

                // The first empty slot receives the word; a word whose index is already stored
                // ends the search as a repeat.
                int freeIndex = 0;
                for (int i = 0; i < foundWords.Length; ++i)
                {
                    if (foundWords[i].index == wordFound.index)
                    {
                        isAlreadyFound = true;
                        break;
                    }
                    else if (foundWords[i].index == -1)
                    {
                        freeIndex = i;
                        break;
                    }
                }

                if (!isAlreadyFound)
                {
                    if (onlyCheck)
                    {
                        return 1;
                    }
					
                    // After the shortened retry the drag end overshoots, so the end is snapped to
                    // the placement's far end: the placed end if the drag began at the placed
                    // start, otherwise the placed start.
                    if (isSecondCheck)
                    {
                        WordPlacement corr = wordPlacement[wordFound.index];
                        if ((int)wordFound.startPos.x == corr.startx && (int)wordFound.startPos.y == corr.starty) // same start
                            wordFound.endPos = new Vector2(corr.endx, corr.endy);
                        else
                            wordFound.endPos = new Vector2(corr.startx, corr.starty);
                    }

                    // Start and end are swapped so that start has the smaller y, then again for
                    // the smaller x; the drag fields follow so the highlighter is drawn from the
                    // new start.
                    if (wordFound.startPos.y > wordFound.endPos.y) //swap start and end
                    {
                        Vector2 temp = wordFound.startPos;
                        wordFound.startPos = wordFound.endPos;
                        wordFound.endPos = temp;

                        dragStart = wordFound.startPos;
                        dragCurrent = wordFound.endPos;
                        dragStartLetter = currentPuzzle.letterBehaviors[(int)dragStart.x, (int)dragStart.y];
                        dragCurrentLetter = currentPuzzle.letterBehaviors[(int)dragCurrent.x, (int)dragCurrent.y];
                    }
                    
                    if (wordFound.startPos.x > wordFound.endPos.x) //swap start and end
                    {
                        Vector2 temp = wordFound.startPos;
                        wordFound.startPos = wordFound.endPos;
                        wordFound.endPos = temp;

                        dragStart = wordFound.startPos;
                        dragCurrent = wordFound.endPos;
                        dragStartLetter = currentPuzzle.letterBehaviors[(int)dragStart.x, (int)dragStart.y];
                        dragCurrentLetter = currentPuzzle.letterBehaviors[(int)dragCurrent.x, (int)dragCurrent.y];
                    }

                    // The stored slot index is returned, which can be 0, so callers test for a
                    // result of 0 or more.
                    foundWords[freeIndex] = wordFound;
                    return freeIndex;
                }
            }
        }

        return -1;
    }
    
    private void PositionHighlighterHorizontal(tk2dSlicedSprite theHighlightImage)
    {
        // Half the span in pixels: from column 2 to column 6, 4 × 58 / 2 = 116.
        float xWidth = Mathf.Abs(dragStart.x - dragCurrent.x);
        xWidth = (xWidth * currentPuzzle.tileWidth) / 2;
        float posX = 0;
        if (dragStart.x > dragCurrent.x)
        {
            posX = dragStartLetter.trans.localPosition.x - xWidth;
        }
        else
        {
            posX = dragStartLetter.trans.localPosition.x + xWidth;
        }
        
        theHighlightImage.gameObject.SetActive(true);
        Transform highlightImageTrans = theHighlightImage.transform;
        highlightImageTrans.SetY(dragStartLetter.trans.localPosition.y - 4);   // -4 er hack for det fjols ikon...
        highlightImageTrans.SetX(posX + 3);
        // Length is the full span plus one tile, so that example gives 232 + 58 = 290, covering
        // five tiles.
        theHighlightImage.dimensions = new Vector2((xWidth * 2) + currentPuzzle.tileWidth, theHighlightImage.dimensions.y);
        highlightImageTrans.localRotation = new Quaternion(0, 0, 0, 0);
    }

    private void PositionHighlighterVertical(tk2dSlicedSprite theHighlightImage)
    {
        // Same scheme as horizontal, then rotated 90 degrees; grid rows grow downward in local
        // space, so a larger y places the centre lower.
        float yWidth = Mathf.Abs(dragStart.y - dragCurrent.y);
        yWidth = (yWidth *  currentPuzzle.tileHeight) / 2;
        float posY = 0;
        if (dragStart.y < dragCurrent.y)
        {
            posY = dragStartLetter.trans.localPosition.y - yWidth;
        }
        else
        {
            posY = dragStartLetter.trans.localPosition.y + yWidth;
        }
        
        theHighlightImage.gameObject.SetActive(true);
        Transform highlightImageTrans = theHighlightImage.transform;
        highlightImageTrans.SetX(dragStartLetter.trans.localPosition.x + 2);
        highlightImageTrans.SetY(posY - 5);
        theHighlightImage.dimensions = new Vector2((yWidth * 2) + currentPuzzle.tileWidth - 1, theHighlightImage.dimensions.y);
        highlightImageTrans.localRotation = new Quaternion(0, 0, 0, 0);
        // The rotation is reset before turning, so repeated calls do not accumulate angles.
        highlightImageTrans.Rotate(0, 0, 90);
    }
    
    private void PositionHighlighterDiagonal(tk2dSlicedSprite theHighlightImage, float width, float height)
    {
        // width and height are half the spans, so sqLen is half the diagonal; three diagonal steps
        // give 87 each, sqLen about 123 and a length of about 304.
        float sqLen = Mathf.Sqrt(width* width + height * height);
        float posX = 0;
        float posY = 0;
        // *** positioning
        if (dragStart.y < dragCurrent.y)
        {
            posY = dragStartLetter.trans.localPosition.y - height;
        }
        else
        {
            posY = dragStartLetter.trans.localPosition.y + height;
        }
        if (dragStart.x > dragCurrent.x)
        {
            posX = dragStartLetter.trans.localPosition.x - width;
        }
        else
        {
            posX = dragStartLetter.trans.localPosition.x + width;
        }

        theHighlightImage.gameObject.SetActive(true);
        Transform highlightImageTrans = theHighlightImage.transform;
        highlightImageTrans.SetX(posX);
        highlightImageTrans.SetY(posY -4);
        theHighlightImage.dimensions = new Vector2((sqLen * 2) + currentPuzzle.tileWidth, theHighlightImage.dimensions.y);
        highlightImageTrans.localRotation = new Quaternion(0, 0, 0, 0);
        // Drags where both axes move the same way tilt by −45 degrees and the others by +45.
        if ((dragStart.x > dragCurrent.x && dragStart.y > dragCurrent.y) ||  (dragStart.x < dragCurrent.x && dragStart.y < dragCurrent.y))
        {
            highlightImageTrans.Rotate(0, 0, -45);
        }
        else
        {
            highlightImageTrans.Rotate(0, 0, 45);
        }
    }

    private void GetSelectedLetterTile(LetterBehavior letterBehavior, tk2dSlicedSprite theHighlightImage)
    {
        // Updates the drag end to the given tile and redraws the live highlighter; off-line drags
        // are snapped to the nearest straight or diagonal line and re-entered once.
        dragCurrentLetter = letterBehavior;
        dragCurrent = new Vector2(letterBehavior.gridX, letterBehavior.gridY);
        // A one-tile selection first gets a square highlighter; the horizontal branch below then
        // resizes its width to one tile.
        if (dragStartLetter != null && dragStartLetter == dragCurrentLetter)
        {
            theHighlightImage.gameObject.SetActive(true);
            Transform highlightImageTrans = theHighlightImage.transform;
            highlightImageTrans.SetY(dragStartLetter.trans.localPosition.y - 4);   // -4 er hack for det fjols ikon...
            highlightImageTrans.SetX(dragStartLetter.trans.localPosition.x + 3);
            theHighlightImage.dimensions = new Vector2(currentPuzzle.tileWidth, currentPuzzle.tileHeight);
        }

        if (dragStartLetter != null)
        {
            // *** positioning
            if (dragStart.y == dragCurrent.y)
            {
                // Straight lines go to the horizontal or vertical positioner; everything else is a
                // diagonal or needs snapping.
                PositionHighlighterHorizontal(theHighlightImage);
            }
            else if (dragStart.x == dragCurrent.x)
            {
                PositionHighlighterVertical(theHighlightImage);
            }
			else
			{
	            // With equal tile sizes the two half-spans match exactly when the x and y steps
	            // are equal, which is the diagonal test below.
	            float width = Mathf.Abs(dragStart.x - dragCurrent.x);
				width = (width * currentPuzzle.tileWidth) / 2;
	           
				float height = Mathf.Abs(dragStart.y - dragCurrent.y);
				height = (height * currentPuzzle.tileHeight) / 2;

	            if ((int)width == (int)height) // snap to diagonal if close
	            {
	                PositionHighlighterDiagonal(theHighlightImage, width, height);
	            }
	            else
	            {
	                // Snapping example from (0,0): a drag to (3,4) differs by 1, not more than 3,
	                // so it snaps to the diagonal end (3,3); a drag to (2,5) differs by 3, more
	                // than 2, so it snaps to the vertical end (0,5).
	                int difx = (int)(dragCurrent.x - dragStart.x);
	                int dify = (int)(dragCurrent.y - dragStart.y);

	                int difxy = 0;
	                if (Mathf.Abs(difx) < Mathf.Abs(dify))
	                {
	                    difxy = Mathf.Abs(Mathf.Abs(dify) - Mathf.Abs(difx));
	                    if (difxy <= Mathf.Abs(difx))
	                    {
	                        dragCurrent = dragStart + new Vector2(difx, dify >= 0 ? Mathf.Abs(difx) : -Mathf.Abs(difx));
	                    }
	                    else
	                    {
	                        dragCurrent = dragStart + new Vector2(0, dify);
	                    }
	                }
	                else
	                {
	                    difxy = Mathf.Abs(Mathf.Abs(difx) - Mathf.Abs(dify));
	                    if (difxy <= Mathf.Abs(dify))
	                    {
	                        dragCurrent = dragStart + new Vector2(difx >= 0 ? Mathf.Abs(dify) : -Mathf.Abs(dify), dify);
	                    }
	                    else
	                    {
	                        dragCurrent = dragStart + new Vector2(difx, 0);
	                    }
	                }

	                // The snapped end lies within the original drag rectangle, so the tile exists;
	                // the re-entry then finds a straight or diagonal line and reaches
	                // CurrentSelectedWord.
	                GetSelectedLetterTile(currentPuzzle.letterBehaviors[(int)dragCurrent.x, (int)dragCurrent.y], theHighlightImage);
	                return;
	            }
			}

            // The selected text is rebuilt only after the highlighter has been positioned.
            CurrentSelectedWord();
        }
        else
        {
            theHighlightImage.gameObject.SetActive(false);
        }
    }

    private void PlaceWordHighlighter(FoundWord foundWord, tk2dSlicedSprite theHighlightImage)
    {
		try
		{
            // Draws a found word's highlighter on the given sprite, drawing from dragStart and
            // dragStartLetter, which callers must set first; errors are logged and the sprite may
            // stay active.
            if (theHighlightImage == null)
            {
                throw new Exception("Feil: theHighlightImage er null.");
            }
            
	        if (currentPuzzle.letterBehaviors[(int)foundWord.endPos.x, (int)foundWord.endPos.y] == null)
	        {
			    throw new Exception("Feil: currentPuzzle.letterBehaviors[] er null.");
	        }
            
	        dragCurrentLetter = currentPuzzle.letterBehaviors[(int)foundWord.endPos.x, (int)foundWord.endPos.y];
	        dragCurrent = foundWord.endPos;
	        // A null start or a start equal to the end hides the sprite instead of drawing.
	        if (dragStartLetter != null && dragStartLetter != dragCurrentLetter)
	        {
	            // *** positioning
	            if (dragStart.y == dragCurrent.y)
	            {
	                PositionHighlighterHorizontal(theHighlightImage);
	            }
	            else if (dragStart.x == dragCurrent.x)
	            {
	                PositionHighlighterVertical(theHighlightImage);
	            }
	            else
	            {
	                float width = Mathf.Abs(dragStart.x - dragCurrent.x);
					width = (width * currentPuzzle.tileWidth) / 2;
		           
					float height = Mathf.Abs(dragStart.y - dragCurrent.y);
					height = (height * currentPuzzle.tileHeight) / 2;
					
	                if ((int)width == (int)height) // snap i diagonal
	                {
	                    PositionHighlighterDiagonal(theHighlightImage, width, height);
	                }
	                else
	                {
	                    int difx = (int)(dragCurrent.x - dragStart.x);
	                    int dify = (int)(dragCurrent.y - dragStart.y);

	                    int difxy = 0;
	                    if (Mathf.Abs(difx) < Mathf.Abs(dify))
	                    {
	                        difxy = Mathf.Abs(Mathf.Abs(dify) - Mathf.Abs(difx));
	                        if (difxy <= Mathf.Abs(difx))
	                        {
	                            dragCurrent = dragStart + new Vector2(difx, dify >= 0 ? Mathf.Abs(difx) : -Mathf.Abs(difx));
	                        }
	                        else
	                        {
	                            dragCurrent = dragStart + new Vector2(0, dify);
	                        }
	                    }
	                    else
	                    {
	                        difxy = Mathf.Abs(Mathf.Abs(difx) - Mathf.Abs(dify));
	                        if (difxy <= Mathf.Abs(dify))
	                        {
	                            dragCurrent = dragStart + new Vector2(difx >= 0 ? Mathf.Abs(dify) : -Mathf.Abs(dify), dify);
	                        }
	                        else
	                        {
	                            dragCurrent = dragStart + new Vector2(difx, 0);
	                        }
	                    }

	                    // Found words are already aligned, so in practice this snapping branch is
	                    // not needed; it re-enters with the same word.
	                    PlaceWordHighlighter(foundWord, theHighlightImage);
	                    return;
	                }
	            }
			}
	        else
	        {
	            theHighlightImage.gameObject.SetActive(false);
			}
		}
		catch (Exception e)
		{
            NorvitiaExceptionHandler.Instance.CrashLog("PlaceWordHighlighter() - " + e.Message, e.StackTrace);
		}
    }

    public void PointerEnter(LetterBehavior letterBehavior)
    {
        // Handles a drag moving onto a tile: only while the primary button is held and the puzzle
        // is unfinished; the first tile touched becomes the drag anchor.
        if (!Input.GetMouseButton(0))
        {
            return;
        }

        if (isPuzzleStateFinished)
        {
            return;
        }

        currentMarkedLetterBehavior = letterBehavior;

        // The anchor is set only once per drag, so later tiles move the end only.
        if (dragStartLetter == null)
        {
            dragStartLetter = letterBehavior;
            dragStart = new Vector2(letterBehavior.gridX, letterBehavior.gridY);
        }

        GetSelectedLetterTile(letterBehavior, highlightImage);
    }
	
	public void PointerDown(LetterBehavior letterBehavior)
	{
        // Starts a drag on press; unlike PointerEnter it does not require the button to be held.
        if (isPuzzleStateFinished)
        {
            return;
        }

        currentMarkedLetterBehavior = letterBehavior;

        if (dragStartLetter == null)
        {
            dragStartLetter = letterBehavior;
            dragStart = new Vector2(letterBehavior.gridX, letterBehavior.gridY);
        }

        GetSelectedLetterTile(letterBehavior, highlightImage);
	}

    public void PointerExit(LetterBehavior letterBehavior)
    {
        // Leaving a tile clears the marker, letting Update take over the nearest-edge search while
        // the drag continues off the board.
        currentMarkedLetterBehavior = null;
    }

    void Update()
    {
        // While dragging off the board, the drag end tracks the nearest edge tile; on release, the
        // candidate word is checked and all drag state is reset.
        if (isPuzzleStateFinished)
        {
            return;
        }

        // Runs only when no tile is under the pointer, since tiles report themselves through
        // PointerEnter.
        if (dragStartLetter != null && Input.GetMouseButton(0) && currentMarkedLetterBehavior == null)
        {
            float mousePosX;
            float mousePosY;
            float letterPosX;
            float letterPosY;
            float nearestDistance = Single.MaxValue;
            int mpx = -1;
            int mpy = -1;

            // Pointer positions are scaled from the current screen size to the original design
            // resolution before being compared with tile positions.
            float scalex = Globals.norvitiaPlatform.OriginalScreenWidth / Globals.norvitiaPlatform.ScreenWidth;
            float scaley = Globals.norvitiaPlatform.OriginalScreenHeight / Globals.norvitiaPlatform.ScreenHeight;
            // Only the first and last rows are scanned (step 10 on an 11-tall board), then the
            // first and last columns below, since an off-board pointer is nearest an edge tile.
            for (int y = 0; y < currentPuzzle.puzzleHeight; y += (currentPuzzle.puzzleHeight - 1))
            {
                for (int x = 0; x < currentPuzzle.puzzleWidth; x++)
                {
                    mousePosX = Input.mousePosition.x * scalex;
                    mousePosY = Input.mousePosition.y * scaley;
                    letterPosX = currentPuzzle.letterBehaviors[x, y].trans.position.x;
                    letterPosY = currentPuzzle.letterBehaviors[x, y].trans.position.y;
                    float distance = (mousePosX - letterPosX) * (mousePosX - letterPosX) +
                                     (mousePosY - letterPosY) * (mousePosY - letterPosY);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        mpx = x;
                        mpy = y;
                    }
                }
            }
            // Columns 0 and width − 1 complete the ring of edge tiles; squared distances are
            // compared, so no square root is needed.
            for (int x = 0; x < currentPuzzle.puzzleWidth; x += (currentPuzzle.puzzleWidth - 1))
            {
                for (int y = 0; y < currentPuzzle.puzzleHeight; y++)
                {
                    mousePosX = Input.mousePosition.x * scalex;
                    mousePosY = Input.mousePosition.y * scaley;
                    letterPosX = currentPuzzle.letterBehaviors[x, y].trans.position.x;
                    letterPosY = currentPuzzle.letterBehaviors[x, y].trans.position.y;
                    float distance = (mousePosX - letterPosX) * (mousePosX - letterPosX) +
                                     (mousePosY - letterPosY) * (mousePosY - letterPosY);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        mpx = x;
                        mpy = y;
                    }
                }
            }

            // The marker is cleared again right after, so the search repeats every frame until the
            // pointer re-enters a tile.
            PointerEnter(currentPuzzle.letterBehaviors[mpx, mpy]);
            currentMarkedLetterBehavior = null;
        }
        else if (dragStartLetter != null && !Input.GetMouseButton(0))
        {
            // At tutorial state 6 any release hides the tutorial, whether or not a word was found.
            if (showTutorial == 6)
            {
                TutorialHide();
				showTutorial = 0;
            }
            
            // Candidates shorter than the minimum word length are treated as invalid and clear the
            // selection text.
            if (kTools.IsValidString(currentFoundWord.word,  currentPuzzle.minWordLength))
            {
                // This call registers the word in foundWords and may shorten the match by one
                // letter or swap its ends.
                int foundIndex = CheckCorrectWord(currentFoundWord.word, false, false);
                if (foundIndex >= 0) // CORRECT WORD!
                {
                    textSelectedWord.text = foundWords[foundIndex].word;
                    GrayOutFoundWord(foundWords[foundIndex]);
                    PlaceWordHighlighter(foundWords[foundIndex]);
					
					CheckIfPuzzleFinished();
                    
					// Found words step the tutorial: state 2 shows the second message, 3 hides it,
					// 4 waits, and 5 shows the third message.
					if (showTutorial == 2)
					{
						TutorialShowSecondMessage();
					}
					else if (showTutorial == 3)
					{
						TutorialHide();
						showTutorial = 4;
					}
					else if (showTutorial == 4)
					{
						showTutorial = 5;
					}
					else if (showTutorial == 5)
					{
						TutorialShowThirdMessage();
						showTutorial = 6;
					}
                }
                else
                {
                    textSelectedWord.text = string.Empty;
                }
            }
            else // NOT VALID SELECTION/WORD
            {
                textSelectedWord.text = string.Empty;
            }
 
            // Killing the flash tween first keeps it from overwriting the colour reset below.
            if (markerSeq != null && markerSeq.IsPlaying())
            {
                markerSeq.Kill();
                markerSeq = null;
            }
            
            highlightImage.color = currentColorTheme.highlighterSelected;
            dragStartLetter = null;
            dragCurrentLetter = null;
            // Restores the no-drag markers tested by CurrentSelectedWord.
            dragStart = -Vector2.one;
            dragCurrent = -Vector2.one;

            highlightImage.gameObject.SetActive(false);
        }
    }

    private void CheckIfPuzzleFinished()
    {
        // The puzzle counts as finished once no slot in foundWords holds -1.
        for (int i = 0; i < foundWords.Length; ++i)
        {
            if (foundWords[i].index == -1)
            {
                return;
            }
        }

        // Clearing these flags makes the level menus rebuild so completion marks appear.
        Globals.menuPuzzles.hasMadeMenu = false;
        Globals.menuHardPuzzles.hasMadeMenu = false;

        // Hard levels tween 27 highlighters and other games 9; small games use only six, so the
        // rest tween while hidden.
        for (int i = 0; i < NUM_OF_WORDS_CURRENT_PUZZLE; ++i)
        {
            wordHighlighters[i].DOColor(currentColorTheme.highlightersOnFinished, 0.6f).SetEase(Ease.InOutSine);
        }

		// The coroutine runs the timed finish sequence while the analytics event is logged right
		// away.
		StartCoroutine(FinishedPuzzleStage2());
		
		string eventName = string.Empty;
        string categoryName = string.Empty;
        int seconds = 0;
		
		if (isDailyPuzzle)
		{
			eventName = "Completed Daily Puzzle";
			categoryName = "Daily";
		}
		else if (IsHardLevel())
		{
			eventName = "Completed Hard Puzzle";
			categoryName = "Hard";
		}
		else if (isCustomGame)
		{
			eventName = "Completed Custom Puzzle";
			
			if (isSmallGame)
			{
				categoryName = "Small";
			}
			else
			{
				categoryName = "Large";
			}
		}
		else
		{
			eventName = "Completed Category Puzzle";
			categoryName = storedCategories[currentPuzzleCategoryId].categoryID;
		}

		// The timer value is read here, before FinishedPuzzleStage2 ends the timer on its first
		// resumption.
		seconds = Globals.menuGameplay.GetTimerSeconds();
        Globals.adminBehavior.AnalyticsLogEventWithParameters(eventName, new Dictionary<string, object>{
        { "Category", categoryName },
        { "Time-Seconds", seconds },
        });
	}

	private IEnumerator FinishedPuzzleStage2()
	{
		// Timeline: stop the timer, wait 1.1 s, fade in a 70% black overlay, wait 0.3 s, score and
		// save progress, show the window, wait 1.5 s, then report to the server and save.
		Globals.menuGameplay.EndTimer();
		
        yield return new WaitForSeconds(1.1f);

		spriteFadeBackground.gameObject.SetActive(true);
		spriteFadeBackground.DOColor(new Color(0, 0, 0, 0.7f), 0.4f);

		yield return new WaitForSeconds(0.3f);
		
		for (int i = 0; i < NUM_OF_WORDS_CURRENT_PUZZLE; ++i)
		{
			wordHighlighters[i].color = currentColorTheme.highlighter;
		}
			
		// The previous score is kept so the star animation can run from the old total to the new
		// one.
		int oldStarCount = Globals.savegame.score;
		int earnedStars = 0;
		Globals.savegame.numPuzzlesCompleted++;
		
		string previousBestTime = string.Empty;
		int previousBestTimeInt = 0;
		
		if (isCustomGame)
		{
			if (Globals.gameBehavior.isSmallGame)
			{
				previousBestTimeInt = Globals.savegame.bestTimeCustomSmall;
			}
			else
			{
				previousBestTimeInt = Globals.savegame.bestTimeCustomNormal;
			}
		}
		else if (IsHardLevel())
		{
			previousBestTimeInt = Globals.savegame.storedLevelTimesHard.GetTime(-101, Globals.gameBehavior.currentPuzzleLevelId);
		}
		else
		{
			previousBestTimeInt = Globals.savegame.storedLevelTimes.GetTime(Globals.gameBehavior.currentPuzzleCategoryId, Globals.gameBehavior.currentPuzzleLevelId);
		}
		
		// A stored time of 0 means none yet and shows as "--:--".
		if (previousBestTimeInt == 0)
		{
			previousBestTime = "--:--";
		}
		else
		{
			previousBestTime = KTimer.SecondsToClockString(previousBestTimeInt, false, false, true, false);
		}
		
		bool markAsDailyPuzzle = false;
		
		if (IsHardLevel())
		{
			// Hard completion is recorded twice, the second time with whether the answers were
			// hidden.
			Globals.savegame.SetLevelAsCompleted("PZ HARDLEVELS", currentPuzzleLevelId, false, false);
			Globals.savegame.SetLevelAsCompleted("PZ HARDLEVELS", currentPuzzleLevelId, false, !Globals.savegame.showAnswerWordsHard);
			Globals.savegame.storedLevelTimesHard.StoreTime(-101, currentPuzzleLevelId, Globals.menuGameplay.GetTimerSeconds());
		}
		else if (!isCustomGame && !isDailyPuzzle)
		{
			Globals.savegame.SetLevelAsCompleted(storedCategories[currentPuzzleCategoryId].categoryID, currentPuzzleLevelId, false, false);
			Globals.savegame.storedLevelTimes.StoreTime(currentPuzzleCategoryId, currentPuzzleLevelId, Globals.menuGameplay.GetTimerSeconds());
		}
		else if (isDailyPuzzle)
		{
			// A daily puzzle is reported as new only if it is not the one recorded last; the
			// record is updated after reporting.
			if (Globals.savegame.lastDailyPuzzleCompleted == currentPuzzleLevelId)
			{
				markAsDailyPuzzle = false;
			}
			else
			{
				markAsDailyPuzzle = true;
			}

            // Completions before 10:00 or from 23:00 are moved to 11:00 of the same day before
            // adding 48 hours: finishing at 23:30 schedules about 35.5 hours ahead, at 14:00
            // exactly 48 hours.
            DateTime useTime = DateTime.Now;
            if (useTime.Hour < 10 || useTime.Hour > 22)
            {
                useTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 0, 0, DateTime.Now.Kind);
            }
		
            // Any previously scheduled daily notification is cancelled before a new one is
            // scheduled, so only one stays pending.
            TimeSpan ts = useTime.AddHours(48).Subtract(DateTime.Now);

            if (Globals.savegame.androidDailyNotificationId != -1)
            {
                EtceteraAndroid.cancelNotification(Globals.savegame.androidDailyNotificationId);
            }
			
            if (Globals.savegame.optionsEnableNotifications)
            {
                string message = Globals.textManager.GetText("notification daily", string.Empty);
                AndroidNotificationConfiguration anc = new AndroidNotificationConfiguration((long)ts.TotalSeconds, Globals.GAMENAME, message, message);
                anc.extraData = "notification daily";
                anc.sound = false;
                anc.vibrate = false;
                anc.smallIcon = "notification_small_icon";
                anc.largeIcon = "notification_large_icon";
                anc.requestCode = -1;
                Globals.savegame.androidDailyNotificationId = EtceteraAndroid.scheduleNotification(anc);
            }
		}
			
		// The continue save is cleared so a finished puzzle cannot be resumed.
		Globals.savegame.ClearExistingGameplaySave();
			
		isPuzzleStateFinished = true;
		// One star for finishing plus one for a hidden word list, in custom games or in hard
		// levels with answers hidden.
		earnedStars++;
			
		if (isCustomGame && !currentPuzzle.showAnswerWords)
		{
			earnedStars++;
		}
		else if (IsHardLevel() && !Globals.savegame.showAnswerWordsHard)
		{
			earnedStars++;
		}
		
		goHiddenWordsFinishBonus.SetActive(false);
		
		if (isCustomGame)
	    {
	        int seconds = Globals.menuGameplay.GetTimerSeconds();
	        if (isSmallGame)
	        {
	            // A best time of 0 means none yet, so the first finish always records.
	            if (seconds < Globals.savegame.bestTimeCustomSmall || Globals.savegame.bestTimeCustomSmall == 0)
	            {
	                Globals.savegame.bestTimeCustomSmall = seconds;
	            }
	        }
	        else
	        {
	            if (seconds < Globals.savegame.bestTimeCustomNormal || Globals.savegame.bestTimeCustomNormal == 0)
	            {
	                Globals.savegame.bestTimeCustomNormal = seconds;
	            }
	        }
	    }
		
		// Stars are added to the saved score before the window shows.
		Globals.savegame.score += earnedStars;
		Globals.goalBehavior.RegisterNewStars(earnedStars);
		
		Globals.menuAdminBehavior.HideTopMenu();
		
		ShowFinishedWindow(previousBestTime);

        // The server report waits until the finish window has begun animating.
        yield return new WaitForSeconds(1.5f);

        // ** Log to the server that we finished a puzzle
        Globals.goalBehavior.ReportPuzzleWon(isCustomGame, markAsDailyPuzzle, currentPuzzle.showAnswerWords, Globals.menuGameplay.GetTimerSeconds(), Globals.gameBehavior.currentPuzzleLevelId);

		if (isDailyPuzzle)
		{
			Globals.savegame.lastDailyPuzzleCompleted = currentPuzzleLevelId;
		}
		
		if (earnedStars > 0)
		{
			Globals.adminBehavior.EarnedStars(oldStarCount, Globals.savegame.score);
		}
		
        // The save here also persists the times, score and completion flags set above.
        Globals.saveManager.Save(true);
		
        KxGameSocial.Instance.ReportScore();
	}
	
	public void ShowHardLevelTapTip()
	{
		// The tip applies only when hard answers are hidden; showing it marks the message as seen.
		if (!Globals.savegame.showAnswerWordsHard)
		{
			Globals.messageBoxBehavior.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText("INFO TAP WORDS", string.Empty));
			Globals.savegame.hasShownHardLevelCategoryMessage = true;
		}
	}
	
	private void ShowFinishedWindow(string previousBestTime)
	{
		bool showAd = false;
		
		if (NorvitiaAdSystem.Instance != null)
		{
			// A full-screen ad is shown only after at least 8 completed puzzles and when enough
			// minutes have passed since the last one, an interval set in the online options.
			showAd = (Globals.savegame.numPuzzlesCompleted >= 8 && (Globals.GetDateTimeNowAsMinutes() - Globals.savegame.lastShownFullscreenAd >= OnlineOptions.showad4_Min));
		}
		
		if (NorvitiaNetwork.Instance != null)
		{
			bool canOpenRateBox = true;
			
			// The rate prompt is not allowed to open when an ad is about to show.
			if (showAd)
				canOpenRateBox = false;
			
			NorvitiaNetwork.Instance.AskRate(canOpenRateBox);
		}
		
		if (showAd) // fullscreen
		{
			NorvitiaAdSystem.Instance.ShowInterstitial();
		}
		
		if (NorvitiaAdSystem.Instance != null)
		{
			NorvitiaAdSystem.Instance.ShowBannerAd(true, false);
		}
		
		// The window starts 10 units past the right edge of the design width and slides to 0 over
		// 1.2 s.
		transFinishedWindow.SetX(Globals.norvitiaPlatform.OriginalScreenWidth + 10f);
		Globals.menuGameplay.goFinishedWindow.SetActive(true);
		Globals.menuGameplay.DoFinishAnimation(previousBestTime);
		transFinishedWindow.DOLocalMoveX(0, 1.2f, true).SetEase(Ease.OutBack);
	}
	
    public void HideFinishedWindow()
    {
		// The overlay fades out and the window slides left past the screen before being
		// deactivated.
		spriteFadeBackground.DOColor(new Color(0, 0, 0, 0), 0.4f);
		
        transFinishedWindow.DOLocalMoveX(-Globals.norvitiaPlatform.OriginalScreenWidth, 0.9f, false).OnComplete(delegate {
            Globals.menuGameplay.goFinishedWindow.SetActive(false);
        }).SetEase(Ease.InBack);
    }

    private void GrayOutFoundWord(FoundWord foundWord)
    {
        // Matches by exact, case-sensitive text; in hidden-list modes and daily puzzles the real
        // word replaces the underscores.
        for (int i = 0; i < wordPlacement.Length; ++i)
        {
            if (wordPlacement[i].word.Equals(foundWord.word))
            {
                wordPlacement[i].textRef.color = currentColorTheme.wordListLettersFound;
                if (isDailyPuzzle || (isCustomGame && !currentPuzzle.showAnswerWords))
				{
                	wordPlacement[i].textRef.text = foundWord.word;
				}
				else if (IsHardLevel() && !Globals.savegame.showAnswerWordsHard)
				{
                	wordPlacement[i].textRef.text = foundWord.word;
				}
            }
        }
    }

    public void GrayOutCompletedWords()
    {
        try
        {
            // Re-colours every found word's list text, for example after currentColorTheme has
            // changed; a missing wordPlacement means no game yet.
            if (wordPlacement == null)
            {
                return;
            }
			
            for (int i = 0; i < wordPlacement.Length; ++i)
            {
                for (int j = 0; j < foundWords.Length; ++j)
                {
                    if (wordPlacement[i].word.Equals(foundWords[j].word))
                    {
                        wordPlacement[i].textRef.color = currentColorTheme.wordListLettersFound;
                        break;
                    }
                }
            }
        }
        catch
        {
            Debug.Log("Exception i GrayOutCompletedWords()");
        }
    }

    private void PlaceWordHighlighter(FoundWord foundWord)
    {
        // Takes the first inactive highlighter among the current word count and activates it
        // before drawing; when all are active, nothing is drawn.
        for (int i = 0; i < currentPuzzle.numWords; ++i)
        {
            if (!wordHighlighters[i].gameObject.activeSelf)
            {
                wordHighlighters[i].gameObject.SetActive(true);
                PlaceWordHighlighter(foundWord, wordHighlighters[i]);
                break;
            }
        }
    }
    #endregion


    #region CreatePuzzleStuff
    private int IsPartOfWord(int x, int y)
    {
        // Returns the index of the word covering a tile, or -1 for tiles off the board or not part
        // of any word.
        if (x < 0 || y < 0 || x >= currentPuzzle.puzzleWidth || y >= currentPuzzle.puzzleHeight)
        {
            return -1;
        }

        return currentPuzzle.letterBehaviors[x, y].wordPlacementIndex;
    }

    private int ReplaceInvalidWordsInBoard()
    {
        // Reads the invalid-word list on every call and scans the board in eight directions; the
        // first occurrence found gets one letter changed and the method returns 1, otherwise 0.
        string tmp = Globals.norvitiaPlatform.ReadTextFile("en_invalid_words");
        if (kTools.IsValidString(tmp, 10))
        {
            string[] words = tmp.Split("\n"[0]);
            
            if (words != null && words.Length > 0)
            {
                for (int w = 0; w < words.Length; ++w)
                {
                    if (kTools.IsValidString(words[w], 2))
                    {
                        for (int x = 0; x < currentPuzzle.puzzleWidth; ++x)
                        {
                            for (int y = 0; y < currentPuzzle.puzzleHeight; ++y)
                            {
                                // The first character is compared before trimming, then the
                                // trimmed entry is matched letter by letter.
                                if (currentPuzzle.letterBehaviors[x, y].textLetter.text[0] == words[w][0])
                                {
                                    string s = words[w].Trim();
                                    // Bounds for a rightward match: on an 11-wide board a 4-letter
                                    // entry can start at column 7 at most, ending at 10.
                                    if (x <= currentPuzzle.puzzleWidth - s.Length)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x + c, y].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            // -1 means every tile of the match belongs to a placed
                                            // word, so scanning continues with the next direction.
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, 1, 0);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }
                                    
                                    // Each following block tests another direction with its own
                                    // bounds, from left through the four diagonals.
                                    if (x >= s.Length - 1)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x - c, y].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, -1, 0);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }

                                    if (y <= currentPuzzle.puzzleHeight - s.Length)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x, y + c].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, 0, 1);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }

                                    if (y >= s.Length - 1)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x, y - c].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, 0, -1);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }

                                    if (x <= currentPuzzle.puzzleWidth - s.Length && y >= s.Length - 1)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x + c, y - c].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, 1, -1);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }

                                    if (x <= currentPuzzle.puzzleWidth - s.Length && y <= currentPuzzle.puzzleHeight - s.Length)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x + c, y + c].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, 1, 1);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }

                                    if (x >= s.Length - 1 && y >= s.Length - 1)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x - c, y - c].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, -1, -1);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }

                                    if (x >= s.Length - 1 && y <= currentPuzzle.puzzleHeight - s.Length)
                                    {
                                        bool isSameWord = true;
                                        for (int c = 1; c < s.Length; ++c)
                                        {
                                            if (currentPuzzle.letterBehaviors[x - c, y + c].textLetter.text[0] != s[c])
                                            {
                                                isSameWord = false;
                                                break;
                                            }
                                        }

                                        if (isSameWord)
                                        {
                                            var res = TryToRemoveInvalidWordLetters(x, y, s, -1, 1);
                                            switch (res)
                                            {
                                                case -1 : break;
                                                case 1 : return 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // 0 tells InitNewGameLetters that the board holds no listed word.
        return 0;
    }

    private int TryToRemoveInvalidWordLetters(int x, int y, string word, int dx, int dy)
    {
        bool hasFoundSpot = false;
        // The first tile of the match that is not part of a placed word gets a new random letter
        // different from its current one; placed words are never altered.
        for (int c = 0; c < word.Length; ++c)
        {
            if (IsPartOfWord(x + (c * dx), y + (c * dy)) == -1)
            {
                hasFoundSpot = true;
                char newChar = ' ';
                
                // Redraws until the letter differs, so the change always breaks the match.
                do
                {
                   newChar = GetRandomLetter();
                }
                while (newChar == currentPuzzle.letterBehaviors[x + (c * dx), y + (c * dy)].textLetter.text[0]);

                currentPuzzle.letterBehaviors[x + (c * dx), y + (c * dy)].textLetter.text = newChar.ToString();
                return 1;
            }
        }

        if (!hasFoundSpot)
        {
            // Every tile belongs to a placed word, so nothing can be changed.
            return -1;
        }

        return 0;
    }
    
    public char GetRandomLetter()
    {
        try
        {
            // Letters are drawn in four weighted groups: 9 frequent × 10, 7 common × 8, 6 uncommon
            // × 6 and 4 rare × 4.
            string frequentLetters = "ETAOINSHR";
            string commonLetters =  "DLCUMWF";
            string uncommonLetters = "GYPBVK";
            string rareLetters = "JXQZ";
		
            byte[] letterWeights = { 10, 8, 6, 4};
            
            int wl1 = frequentLetters.Length * letterWeights[0];
            int wl2 = commonLetters.Length * letterWeights[1];
            int wl3 = uncommonLetters.Length * letterWeights[2];
            int wl4 = rareLetters.Length * letterWeights[3];
            // The weights total 90 + 56 + 36 + 16 = 198, so the group thresholds are 90, 146 and
            // 182.
            int wTotal = wl1 + wl2 + wl3 + wl4;
            
            int rand = kTools.Random(1, wTotal);
            int wTemp = wl1;
            char c = ' ';
            // A draw of 100 passes 90 but not 146, so a common letter is chosen; each frequent
            // letter then has about a 5% chance overall and each rare one about 2%.
            if (rand <= wTemp)
            {
                rand = kTools.Random(0, frequentLetters.Length - 1);
                c = frequentLetters[rand];
            }
            else if (rand <= (wTemp = wTemp + (commonLetters.Length * letterWeights[1])))
            {
                rand = kTools.Random(0, commonLetters.Length - 1);
                c = commonLetters[rand];
            }
            else if (rand <= (wTemp = wTemp + (uncommonLetters.Length * letterWeights[2])))
            {
                rand = kTools.Random(0, uncommonLetters.Length - 1);
                c = uncommonLetters[rand];
            }
            else
            {
                rand = kTools.Random(0, rareLetters.Length - 1);
                c = rareLetters[rand];
            }
            
            return c;
        }
        catch (Exception e)
        {
            Debug.Log("Exception: GetRandomLetter() - " + e.ToString());
            NorvitiaExceptionHandler.Instance.CrashLog("Exception: GetRandomLetter() - " + e.Message, e.StackTrace);
			// Fallback is an ASCII code from 65 to 90, an uppercase letter A to Z.
			return (char)(kTools.Random(65, 90));
        }
    }

	private bool AllWordsInPuzzleValid(int wordid, List<UsedWord> usedWords, int counter, bool isPreGenerating = false)
	{
		// Rejects a draw if it is too long, already used in this board, recently used in custom
		// games, or overlaps another word as a substring either way round.
		if (currentPuzzleCollection.words[wordid].Length > currentPuzzle.maxWordLength)
		{
			return false;
		}
		
        // The set reference is compared too, since sets are independent lists with overlapping
        // indices.
        if (usedWords.Exists(delegate(UsedWord number) {
            return number.wordid == wordid && number.puzzleSet == currentPuzzleCollection;
        }))
        {
            return false;
        }

        // Words in the recent-use queue are refused until 100 rejections pile up in one start; the
        // counter persists across regenerations.
        if (isCustomGame && Globals.savegame.usedCustomWords.Contains(currentPuzzleCollection.words[wordid]))
        {
            excludedUsedCustomWordsCounter++;
            if (excludedUsedCustomWordsCounter < ExcludedUsedCustomWordsLimit)
			{
				Debug.Log("Eks: " + excludedUsedCustomWordsCounter);
				return false;
			}
        }

        // counter is the number of words already accepted, so only earlier draws are compared.
        for (int i = 0; i < counter; i++)
        {
            string word1 = usedWords[i].puzzleSet.words[usedWords[i].wordid];
            string word2 = currentPuzzleCollection.words[wordid];

            if (usedWords[i].wordid != wordid || usedWords[i].puzzleSet != currentPuzzleCollection)
            {
                if (word1.Contains(word2) || word2.Contains(word1))
                {
                    Debug.Log("Word contains another word: " + word1 + ", " + word2);
                    return false;
                }

                // Substrings are also checked reversed, so "CAT" is refused alongside "ATTACK",
                // which contains "TAC".
                string rword1 = string.Empty, rword2 = string.Empty;
                for (int j = 1; j <= word1.Length; ++j)
                {
                    rword1 += word1[word1.Length - j];
                }
                for (int j = 1; j <= word2.Length; ++j)
                {
                    rword2 += word2[word2.Length - j];
                }
                if (word1.Contains(rword2) || rword2.Contains(word1))
                {
                    Debug.Log("Word contains another reverse (1) word: " + word1 + ", " + rword2);
                    return false;
                }
                if (rword1.Contains(word2) || word2.Contains(rword1))
                {
                    Debug.Log("Word contains another reverse (2) word: " + rword1 + ", " + word2);
                    return false;
                }
                if (rword1.Contains(rword2) || rword2.Contains(rword1))
                {
                    Debug.Log("Word contains another reverse (3) word: " + rword1 + ", " + rword2);
                    return false;
                }
            }
        }
		
        return true;
    }

	// Reads all levels
	private void ReadAllLevels(string filename, bool isDailyPuzzles, bool isHardPuzzles)
	{
		// File format: "#" lines are comments; each "[ID]" header is followed by levels of 11
		// letter lines plus five lines per word (word, start x, start y, end x, end y), so 56
		// lines per level and 146 for hard levels.
		int maxLevels = NUM_LEVELS_IN_CATEGORY;
		if (isDailyPuzzles)
		{
			maxLevels = NUM_LEVELS_IN_DAILY;
		}
		else if (isHardPuzzles)
		{
			maxLevels = NUM_LEVELS_IN_HARD;
		}
		
		try
		{
			string tmp = Globals.norvitiaPlatform.ReadTextFile(filename);
			if (kTools.IsValidString(tmp, 100))
			{
				string[] lines = tmp.Split("\n"[0]);
				
				for (int i = 0; i < lines.Length; ++i)
				{
					if (kTools.IsValidString(lines[i], 3))
					{
                        // Comment lines are skipped only outside level blocks, since blocks are
                        // read by position.
                        if (lines[i].StartsWith("#"))
                        {
                            continue;
                        }
                        else if (lines[i].StartsWith("[") && lines[i].Contains("]"))
						{
							// *** newgroup
							StoredCategory newCat = new StoredCategory();
							newCat.categoryID = lines[i].Replace("[", string.Empty).Replace("]", string.Empty).Trim();
							if (!isDailyPuzzles && !isHardPuzzles)
							{
								// Normal categories need their header in categoryIDsAll; a missing
								// key throws and aborts reading the rest of the file.
								newCat.categoryHashID = categoryIDsAll[newCat.categoryID.Trim()];
							}

							// Hard levels read until the file runs out; this replacement stays for
							// later headers in the same file.
							if (maxLevels == -1)
							{
								maxLevels = 100000;
							}
							
							for (int j = 0; j < maxLevels; ++j)
							{
								// Reading stops when fewer than 20 lines remain after the current
								// line, which ends the group at the file's tail.
								if ((i + 20) > lines.Length) // den linje der checkes skal altid være tom (efter sidste linje med letters,words)
								{
									break;
								}
								
								StoredPuzzle storedPuzzle = new StoredPuzzle();
								
								// Read letters
								for (int let = 0; let < PUZZLE_HEIGHT_MEDIUM; ++let)
								{
									// The shared index i advances through the level block, so
									// after the block the outer loop resumes after its last line.
									i++;
									storedPuzzle.letters += lines[i].Trim();
								}
								
								// Read words
								int wordsCount = NUM_OF_WORDS_MEDIUM;
								if (isHardPuzzles)
								{
									wordsCount = NUM_OF_WORDS_HARD;
								}

								storedPuzzle.words = new WordPlacement[wordsCount];
								// Coordinates that fail to parse become -1.
								for (int word = 0; word < wordsCount; ++word)
								{
									i++;
									storedPuzzle.words[word] = new WordPlacement();
									storedPuzzle.words[word].word = lines[i].Trim();
									i++;
									storedPuzzle.words[word].startx = kTools.TryParseInt(lines[i], -1);
									i++;
									storedPuzzle.words[word].starty = kTools.TryParseInt(lines[i], -1);
									i++;
									storedPuzzle.words[word].endx = kTools.TryParseInt(lines[i], -1);
									i++;
									storedPuzzle.words[word].endy = kTools.TryParseInt(lines[i], -1);
								}
								
								// Levels are added in file order, which defines the level ids.
								newCat.levels.Add(storedPuzzle);
							}
							
							// Daily and hard files keep only their last group, while normal groups
							// all accumulate.
							if (isDailyPuzzles)
							{
								storedCategoryDailyPuzzles = newCat;
							}
							else if (isHardPuzzles)
							{
								storedHardLevels = newCat;
							}
							else
							{
								storedCategories.Add(newCat);
							}
						}
						else
						{
							Debug.Log("ReadAllLevels() error: did not find [ ] in: '" + lines[i] + "'");
						}
					}
				}
			}
			else
			{
				throw new Exception("Custom exception: Invalid Contents string from puzzles file");
			}
			
			// Best-time tables are sized and loaded after the levels exist, separately for normal
			// and hard levels; daily levels have none.
			if (!isDailyPuzzles)
			{
				if (!isHardPuzzles)
				{
					Globals.savegame.storedLevelTimes.PrepareArray(false);
			        Globals.savegame.storedLevelTimes.Load(NorvitiaSave.SaveType.Cloud, false);
				}
				else
				{
					Globals.savegame.storedLevelTimesHard.PrepareArray(true);
			        Globals.savegame.storedLevelTimesHard.Load(NorvitiaSave.SaveType.Cloud, true);
				}
			}
		}
		catch (Exception e)
		{
		// Errors from any file are logged under the same message, so the stack trace tells them
		// apart.
		Debug.Log("ReadPuzzlesFromDisk Exception: " + e.ToString());
		NorvitiaExceptionHandler.Instance.CrashLog("ReadPuzzlesFromDisk Exception: " + e.Message, e.StackTrace);
		}
	}
	
	private string GetCategoryForHardLevel(tk2dTextMesh textField)
	{
		// Finds the word shown in the given slot, then returns the name ID of the first custom
		// word set containing it, or an empty string.
		string questionedWord = null;
		
		for (int i = 0; i < NUM_OF_WORDS_CURRENT_PUZZLE; ++i)
		{
			if (wordPlacement[i].textRef == textField)
			{
				questionedWord = wordPlacement[i].word;
				break;
			}
		}
		
		if (questionedWord == null)
		{
			Debug.Log("Error text field not found: " + textField.name);
			return string.Empty;
		}
		
		// Sets are searched in list order, so a word present in several sets gets the first set's
		// name.
		for (int i = 0; i < puzzleSets.Count; ++i)
		{
			if (puzzleSets[i].words.Contains(questionedWord.Trim()))
			{
				return puzzleSets[i].nameID;
			}
		}
		
		return string.Empty;
	}
	#endregion CreatePuzzleStuff

	public void SavePuzzleGameplay()
    {
        // Saves mode, ids, timer and found words; custom games also serialise the whole board.
        Globals.savegame.savedGameplay.seconds = Globals.menuGameplay.GetTimerSeconds();
        if (isCustomGame)
        {
            Globals.savegame.savedGameplay.categoryID = -1;
            Globals.savegame.savedGameplay.levelID = -1;
            Globals.savegame.savedGameplay.isCustomGame = true;
            Globals.savegame.savedGameplay.showAnswerWords = currentPuzzle.showAnswerWords;
            SaveCustomGameplay();
        }
        else
        {
            Globals.savegame.savedGameplay.isCustomGame = false;
            Globals.savegame.savedGameplay.categoryID = currentPuzzleCategoryId;
            Globals.savegame.savedGameplay.levelID = currentPuzzleLevelId;
            Globals.savegame.savedGameplay.showAnswerWords = true;
            Globals.savegame.savedGameplay.savedCustomGame = string.Empty;
			
			// Non-daily stored games reset the hint fields, while the daily puzzle keeps its
			// revealed words across saves.
			if (!isDailyPuzzle)
			{
	            Globals.savegame.savedGameplay.hintsUsed = 0;
	            Globals.savegame.savedGameplay.revealedWord1 = -1;
	            Globals.savegame.savedGameplay.revealedWord2 = -1;
			}
        }
        SaveFoundWords();
    }
	
	private void SaveFoundWords()
	{
		// Writes the count first, then seven comma-separated fields per found word in slot order,
		// the layout RestoreFoundWords expects.
		int numFoundWords = 0;
		string result = string.Empty;
		for (int i = 0; i < foundWords.Length; ++i)
        {
			if (foundWords[i].index > -1)
			{
				numFoundWords += 1;
				result += ",";
				result += foundWords[i].index + ",";
				result += foundWords[i].word + ",";
				result += foundWords[i].reverse + ",";
				result += foundWords[i].startPos.x + ",";
				result += foundWords[i].startPos.y + ",";
				result += foundWords[i].endPos.x + ",";
				result += foundWords[i].endPos.y;
			}
		}
		
		// "0" stands for no found words; RestoreFoundWords reads it as a count of zero.
		if (numFoundWords > 0)
		{
			Globals.savegame.savedGameplay.savedFoundWords = numFoundWords + result;
		}
		else
		{
			Globals.savegame.savedGameplay.savedFoundWords = "0";
		}
	}

	private void SetCurrentCustomPuzzleConstValues()
	{
		// Size 0 is the small 8 by 8 board with six words of at most 8 letters; any other value is
		// the large 11 by 11 board with nine words.
		switch (Globals.savegame.customGameSize)
		{
		case 0:
			currentPuzzle.numWords = NUM_OF_WORDS_SMALL;
			currentPuzzle.maxWordLength = MAX_WORD_LENGTH_SMALL;
			currentPuzzle.puzzleWidth = PUZZLE_WIDTH_SMALL;
			currentPuzzle.puzzleHeight = PUZZLE_HEIGHT_SMALL;
			currentPuzzle.tileWidth = TILE_WIDTH_SMALL;
			currentPuzzle.tileHeight = TILE_HEIGHT_SMALL;
			currentPuzzle.minWordLength = MIN_WORD_LENGTH_SMALL;
			break;
		default: // large
			currentPuzzle.numWords = NUM_OF_WORDS_MEDIUM;
			currentPuzzle.maxWordLength = MAX_WORD_LENGTH_MEDIUM;
			currentPuzzle.puzzleWidth = PUZZLE_WIDTH_MEDIUM;
			currentPuzzle.puzzleHeight = PUZZLE_HEIGHT_MEDIUM;
			currentPuzzle.tileWidth = TILE_WIDTH_MEDIUM;
			currentPuzzle.tileHeight = TILE_HEIGHT_MEDIUM;
			currentPuzzle.minWordLength = MIN_WORD_LENGTH_MEDIUM;
			break;
		}
	}

    public void SaveCustomGameplay()
    {
        string customGameSave = string.Empty;
        // The size flag comes from the live board width, not the saved option, so the flag always
        // matches the letters written below.
        if (currentPuzzle.puzzleWidth == PUZZLE_WIDTH_MEDIUM)
        {
            customGameSave += "1,";
        }
        else
        {
            customGameSave += "0,";
        }
		
        try
        {
        // * save wordPlacement and letters
        for (int i = 0; i < wordPlacement.Length; ++i)
        {
            // Six fields per word, then letters column by column; every field ends with a comma,
            // so the split string has one extra empty element at the end.
            customGameSave += wordPlacement[i].startx + ",";
            customGameSave += wordPlacement[i].starty + ",";
            customGameSave += wordPlacement[i].endx + ",";
            customGameSave += wordPlacement[i].endy + ",";
			customGameSave += wordPlacement[i].word + ",";
			customGameSave += wordPlacement[i].categoryIndex + ",";
        }

        // x is the outer loop, giving the column-major order ContinueCustomGame reads.
        for (int x = 0; x < currentPuzzle.puzzleWidth; ++x)
        {
            for (int y = 0; y < currentPuzzle.puzzleHeight; ++y)
            {
                customGameSave += currentPuzzle.letterBehaviors[x, y].textLetter.text + ",";
            }
        }

        Globals.savegame.savedGameplay.savedCustomGame = customGameSave;
        }
        catch (Exception e)
        {
            Debug.Log("SaveCustomGameplay() Exception: " + e.ToString());
            NorvitiaExceptionHandler.Instance.CrashLog("SaveCustomGameplay() Exception: " + e.Message, e.StackTrace);
        }
	}
	
	public void RevealRandomWord(int revealSpecifiedWord = -1)
	{
		// With an index, the word is revealed in its slot unless it was already found; without
		// one, a random unfound word is revealed and recorded as the first or second hint.
		if (revealSpecifiedWord != -1)
		{
			for (int i = 0; i < foundWords.Length; ++i)
	        {
				if (foundWords[i].index != -1 && wordPlacement[revealSpecifiedWord].word.ToUpper().Equals(foundWords[i].word.ToUpper()))
	            {
	                return;
	            }
	        }
			wordPlacement[revealSpecifiedWord].textRef.text = wordPlacement[revealSpecifiedWord].word.ToUpper();
			return;
		}
		
		// Check if last hint revealed all words (should not happen since the find last word button should be imagine gone then)
		if (Globals.savegame.savedGameplay.revealedWord1 != -1)
		{
			// Once a first hint exists and every word is found, nothing is left to reveal.
			int numFoundWords = 0;
			for (int i = 0; i < foundWords.Length; ++i)
	        {
				if (foundWords[i].index != -1)
					numFoundWords++;
			}
			
			if (numFoundWords == currentPuzzle.numWords)
			{
				return;
			}
		}
		
		// Reveal random hint
		bool foundUnused = false;
		int failsafe = 300;
		
		// Up to 300 draws are tried before giving up.
		while (!foundUnused)
		{
            int rnd = -1;
            // The word revealed by the first hint is never drawn again.
            do
            {
                rnd = kTools.Random(0, currentPuzzle.numWords - 1);
            }
            while (rnd == Globals.savegame.savedGameplay.revealedWord1);
			
			// Check if word is not already found:
			bool wordIsFound = false;
			for (int i = 0; i < foundWords.Length; ++i)
	        {
				// Found words form a prefix of foundWords, so the first empty slot ends the check.
				if (foundWords[i].index == -1)
					break;
				
				if (wordPlacement[rnd].word.ToUpper().Equals(foundWords[i].word.ToUpper()))
	            {
	                wordIsFound = true;
	                break;
	            }
	        }
			
			// Reveal required word (if not found):
			if (!wordIsFound)
			{
				wordPlacement[rnd].textRef.text = wordPlacement[rnd].word.ToUpper();
				
				// On first hint used, save revealed word
				if (Globals.savegame.savedGameplay.hintsUsed == 0)
				{
	                // Which slot records the word depends on hintsUsed, which is read here but not
	                // changed.
	                Globals.savegame.savedGameplay.revealedWord1 = rnd;
				}
				
				// On 2. hint used, save 2. revealed word
				if (Globals.savegame.savedGameplay.hintsUsed == 1)
				{
	                Globals.savegame.savedGameplay.revealedWord2 = rnd;
				}
				
				foundUnused = true;
			}
			
			// Failsafe that should never be reached since the button should be gone when all words of a level is reached...
			failsafe--;
			// Counts every draw, successful or not.
			if (failsafe == 0)
			{
				return;
			}
		}
	}
	
	public void HighlightNotFoundWord(int index)
	{
        // Finds the word shown in slot index (0 to 26) and, unless that text matches a found word,
        // marks it as found on the player's behalf.
        tk2dTextMesh tmpRef = null;
		
		switch (index)
		{
		case 0: tmpRef = textPuzzleWord1; break;
		case 1: tmpRef = textPuzzleWord2; break;
		case 2: tmpRef = textPuzzleWord3; break;
		case 3: tmpRef = textPuzzleWord4; break;
		case 4: tmpRef = textPuzzleWord5; break;
		case 5: tmpRef = textPuzzleWord6; break;
		case 6: tmpRef = textPuzzleWord7; break;
		case 7: tmpRef = textPuzzleWord8; break;
		case 8: tmpRef = textPuzzleWord9; break;
		case 9: tmpRef = textPuzzleWord10; break;
		case 10: tmpRef = textPuzzleWord11; break;
		case 11: tmpRef = textPuzzleWord12; break;
		case 12: tmpRef = textPuzzleWord13; break;
		case 13: tmpRef = textPuzzleWord14; break;
		case 14: tmpRef = textPuzzleWord15; break;
		case 15: tmpRef = textPuzzleWord16; break;
		case 16: tmpRef = textPuzzleWord17; break;
		case 17: tmpRef = textPuzzleWord18; break;
		case 18: tmpRef = textPuzzleWord19; break;
		case 19: tmpRef = textPuzzleWord20; break;
		case 20: tmpRef = textPuzzleWord21; break;
		case 21: tmpRef = textPuzzleWord22; break;
		case 22: tmpRef = textPuzzleWord23; break;
		case 23: tmpRef = textPuzzleWord24; break;
		case 24: tmpRef = textPuzzleWord25; break;
		case 25: tmpRef = textPuzzleWord26; break;
		case 26: tmpRef = textPuzzleWord27; break;
		}
		
		// Found words are compared with the slot's current text, trimmed and ignoring case.
		for (int i = 0; i < foundWords.Length; ++i)
        {
			if (foundWords[i].word != null && foundWords[i].word.Trim().ToUpper().Equals(tmpRef.text.Trim().ToUpper()))
            {
                return;
            }
        }

		// The placement is found by its text mesh, since sorting changed array positions.
		for (int i = 0; i < wordPlacement.Length; ++i)
        {
			if (wordPlacement[i].textRef == tmpRef)
			{
				FoundWord foundWord = new FoundWord();
				
				foundWord.word = wordPlacement[i].word;
            	foundWord.startPos = new Vector2(wordPlacement[i].startx, wordPlacement[i].starty);
            	foundWord.endPos = new Vector2(wordPlacement[i].endx, wordPlacement[i].endy);
				
	            dragStartLetter = currentPuzzle.letterBehaviors[(int)foundWord.startPos.x, (int)foundWord.startPos.y];
	            dragCurrentLetter = currentPuzzle.letterBehaviors[(int)foundWord.endPos.x, (int)foundWord.endPos.y];
	            dragStart = foundWord.startPos;
	            dragCurrent = foundWord.endPos;
				
				// currentFoundWord must hold the positions before CheckCorrectWord, which copies
				// them into the new FoundWord.
				currentFoundWord = foundWord;
	            PlaceWordHighlighter(foundWord);
				textSelectedWord.text = foundWord.word;
				GrayOutFoundWord(foundWord);
				
				// This registers the word in foundWords; the drag fields are reset afterwards so
				// no drag stays live.
				CheckCorrectWord(foundWord.word, false, false);
	            dragStart = Vector2.zero;
	            dragCurrent = Vector2.zero;
			 	dragStartLetter = null;
				
				// Revealing the last word finishes the puzzle like a normal find.
				CheckIfPuzzleFinished();
		        return;
			}
		}
	}
}
