/*
 * Checks how categories are typed and unlocked, first on a bare GameBehavior with a new save and
 * then in a running scene. Parallel test runs are turned off for the assembly because tests share
 * static state such as Globals.savegame and the engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CategoryTests
{
	[Fact]
	public void CategoryTypeAndAvailabilityFollowTheListsAndPurchases()
	{
		// This class does not derive from GameTest, so the engine and the save are reset by hand.
		Engine.Reset();
		Globals.savegame = new Savegame();
		GameBehavior game = new GameObject("Game").AddComponent<GameBehavior>();

		int free = game.categoryIDsAll["PZ ANIMALS"];
		int pack1 = game.categoryIDsAll["PZ INSECTS"];
		int tenthAddon = game.categoryIDsAll["PZ WINTER"];
		int ninthAddon = game.categoryIDsAll["PZ NUMBERWORDS"];
		int rate = game.categoryIDsAll["PZ TECHNOLOGY"];

		// The free, pack, add-on and rate categories report types 1, 4, 2 and 3.
		Assert.Equal(1, game.GetCategoryType(free));
		Assert.Equal(4, game.GetCategoryType(pack1));
		Assert.Equal(2, game.GetCategoryType(tenthAddon));
		Assert.Equal(3, game.GetCategoryType(rate));

		Assert.True(game.CheckCategoryAvailability(free));
		Assert.False(game.CheckCategoryAvailability(pack1));
		// On a new save the ninth add-on is open and the tenth is not; the pack opens once pack1
		// is set.
		Assert.True(game.CheckCategoryAvailability(ninthAddon));
		Assert.False(game.CheckCategoryAvailability(tenthAddon));
		Assert.False(game.CheckCategoryAvailability(rate));

		Globals.savegame.pack1 = true;
		Assert.True(game.CheckCategoryAvailability(pack1));
	}
}

public class CategoryNameTests : GameTest
{
	[Fact]
	public void AListedWordNamesItsCategory()
	{
		game.StartNewStoredGame(1, 0);
		// Label 3 of category 1, level 0 is a word from the food set.
		Assert.Equal("Food", game.GetCategoryNameForPuzzleWord(scene.wordLabels[3]));

		game.StartNewStoredGame(-100, 0);
		// A daily word is named by the DAILY CATEGORY text, and a hard word by the text of the
		// word set that holds it.
		Assert.Equal(Globals.textManager.GetText("DAILY CATEGORY", null), game.GetCategoryNameForPuzzleWord(scene.wordLabels[3]));

		game.StartNewStoredGame(-101, 0);
		string word = game.storedHardLevels.levels[0].words[3].word;
		string set = game.puzzleSets.First(candidate => candidate.words.Contains(word)).nameID;
		Assert.Equal(Globals.textManager.GetText(set, null), game.GetCategoryNameForPuzzleWord(scene.wordLabels[3]));
	}

	[Fact]
	public void CustomGamesTakeNoPackWordsUntilThePackIsOwned()
	{
		List<string> insects = game.puzzleSets.Single(set => set.nameID == "PZ INSECTS").words;
		// Five games without the pack never pick an insect word; once it is owned, picks are
		// random, so up to ten games are allowed before one must pick an insect word.
		for (int i = 0; i < 5; ++i)
		{
			StartCustom(1, 0);
			Assert.DoesNotContain(Labels(), insects.Contains);
		}

		Globals.savegame.pack1 = true;
		bool tookPackWords = false;
		for (int i = 0; i < 10 && !tookPackWords; ++i)
		{
			StartCustom(1, 0);
			tookPackWords = Labels().Any(insects.Contains);
		}
		Assert.True(tookPackWords);
	}
}
