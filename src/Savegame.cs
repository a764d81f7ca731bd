using System;
using System.Collections.Generic;
using Norvitia;

/// <summary>
/// Everything the game keeps between runs. NorvitiaSaveManager writes it and reads it back.
/// </summary>
public class Savegame
{
	public class CompletedLevels
	{
		public string category;
		public bool[] levelsCompleted;
	}

	/// <summary>
	/// The puzzle in progress, so it can be continued.
	/// </summary>
	public class SavedGameplay
	{
		public bool isCustomGame;
		public int levelID = -1;
		public int categoryID = -1;
		public int seconds;
		public bool showAnswerWords = true;
		public string savedCustomGame = string.Empty;
		public string savedFoundWords = "0";
		public int hintsUsed;
		public int revealedWord1 = -1;
		public int revealedWord2 = -1;
	}

	public class BitSet
	{
		public List<bool> bits = new List<bool>();

		/// <summary>
		/// Bits past the stored ones count as set, so everything starts selected.
		/// </summary>
		public bool GetBit(int index)
		{
			return index >= bits.Count || bits[index];
		}
	}

	/// <summary>
	/// Best times per category and level. The array is sized for the levels read; saved holds what
	/// the save writes, as category, level and seconds for each time.
	/// </summary>
	public class StoredLevelTimes
	{
		public List<int> saved = new List<int>();
		private int[,] times = new int[0, 0];

		public void PrepareArray(bool isHard)
		{
			if (isHard)
			{
				times = new int[1, Globals.gameBehavior.storedHardLevels.levels.Count];
			}
			else
			{
				times = new int[Globals.gameBehavior.storedCategories.Count, GameBehavior.NUM_LEVELS_IN_CATEGORY];
			}
		}

		public void Load(NorvitiaSave.SaveType saveType, bool isHard)
		{
			for (int i = 0; i + 2 < saved.Count; i += 3)
			{
				SetTime(saved[i], saved[i + 1], saved[i + 2]);
			}
		}

		/// <summary>
		/// The best time in seconds, or 0 when there is none. Hard levels use category -101.
		/// </summary>
		public int GetTime(int category, int level)
		{
			int c = Row(category, level);
			return c == -1 ? 0 : times[c, level];
		}

		/// <summary>
		/// Keeps the time only when it beats the stored one.
		/// </summary>
		public void StoreTime(int category, int level, int seconds)
		{
			int best = GetTime(category, level);
			if (best != 0 && best <= seconds)
			{
				return;
			}

			SetTime(category, level, seconds);
			for (int i = 0; i + 2 < saved.Count; i += 3)
			{
				if (saved[i] == category && saved[i + 1] == level)
				{
					saved[i + 2] = seconds;
					return;
				}
			}
			saved.AddRange(new int[] { category, level, seconds });
		}

		private void SetTime(int category, int level, int seconds)
		{
			int c = Row(category, level);
			if (c != -1)
			{
				times[c, level] = seconds;
			}
		}

		/// <summary>
		/// The array row of a category's level (hard levels use -101 and row 0), or -1 when the
		/// array has no cell for it.
		/// </summary>
		private int Row(int category, int level)
		{
			int c = category == -101 ? 0 : category;
			return c >= 0 && c < times.GetLength(0) && level >= 0 && level < times.GetLength(1) ? c : -1;
		}
	}

	public bool firstLaunch = true;
	/// <summary>
	/// Ads removed by purchase.
	/// </summary>
	public bool xeno = false;
	public bool pack1 = false;
	public bool pack2 = false;
	public bool hasRated = false;

	public int score;
	public int numPuzzlesCompleted;
	public float lastShownFullscreenAd;
	public int lastDailyPuzzleCompleted = -1;
	public int androidDailyNotificationId = -1;
	public int bestTimeCustomSmall;
	public int bestTimeCustomNormal;

	public int customGameSize = 1;
	public int customGameDifficulty;
	public int optionsCurrentColorThemeId;
	public bool optionsEnableFlashSelection = true;
	public bool optionsEnableNotifications = true;
	public bool showAnswerWordsHard;
	public bool hasShownTutorial;
	public bool hasShownHardLevelCategoryMessage;

	public List<CompletedLevels> completedCategories = new List<CompletedLevels>();
	public SavedGameplay savedGameplay = new SavedGameplay();
	public BitSet bsSelectedCategories = new BitSet();
	public Queue<string> usedCustomWords = new Queue<string>();
	public StoredLevelTimes storedLevelTimes = new StoredLevelTimes();
	public StoredLevelTimes storedLevelTimesHard = new StoredLevelTimes();

	/// <summary>
	/// Whether custom games hide their word list.
	/// </summary>
	public bool GetSetHideAnswerWords { get; set; }

	public void ClearExistingGameplaySave()
	{
		savedGameplay = new SavedGameplay();
	}

	/// <summary>
	/// Marks a level as completed, creating the category's entry when it is missing.
	/// </summary>
	public void SetLevelAsCompleted(string category, int level, bool fromCloud, bool hiddenWords)
	{
		CompletedLevels entry = completedCategories.Find(c => c.category.Trim().Equals(category.Trim()));
		if (entry == null)
		{
			entry = new CompletedLevels();
			entry.category = category;
			entry.levelsCompleted = new bool[0];
			completedCategories.Add(entry);
		}

		if (entry.levelsCompleted.Length <= level)
		{
			Array.Resize(ref entry.levelsCompleted, level + 1);
		}
		entry.levelsCompleted[level] = true;
	}
}
