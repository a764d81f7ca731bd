/*
 * Saves a colour theme choice, restarts and checks what startup loaded: three word sets of 30
 * words each, three categories whose levels have 121 letters, four daily and three hard levels
 * with 27 words each, and the saved theme.
 */
using System.Linq;
using Xunit;

public class StartUpTests : GameTest
{
	[Fact]
	public void StartReadsWordSetsLevelsAndTheSavedColourTheme()
	{
		Globals.savegame.optionsCurrentColorThemeId = 2;
		Globals.saveManager.Save(true);
		Restart();

		Assert.Equal(new[] { "PZ ANIMALS", "PZ FOOD", "PZ INSECTS" }, game.puzzleSets.Select(set => set.nameID));
		Assert.All(game.puzzleSets, set => Assert.Equal(30, set.words.Count));
		Assert.Equal(3, game.storedCategories.Count);
		Assert.All(game.storedCategories, category =>
		{
			Assert.Equal(game.categoryIDsAll[category.categoryID], category.categoryHashID);
			Assert.Equal(GameBehavior.NUM_LEVELS_IN_CATEGORY, category.levels.Count);
			Assert.All(category.levels, level => Assert.Equal(121, level.letters.Length));
		});
		Assert.Equal(4, game.storedCategoryDailyPuzzles.levels.Count);
		Assert.Equal(3, game.storedHardLevels.levels.Count);
		Assert.All(game.storedHardLevels.levels, level => Assert.Equal(27, level.words.Length));
		Assert.Equal(3, Globals.savegame.completedCategories.Count);

		// The first-launch flag is already cleared after a start, and theme 2 is the one with text
		// ID COL LIGHT.
		Assert.False(Globals.savegame.firstLaunch);
		Assert.Equal("COL LIGHT", game.currentColorTheme.textID);
	}
}
