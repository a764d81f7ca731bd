using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CategoryTests
{
	[Fact]
	public void CategoryTypeAndAvailabilityFollowTheListsAndPurchases()
	{
		Engine.Reset();
		Globals.savegame = new Savegame();
		GameBehavior game = new GameObject("Game").AddComponent<GameBehavior>();

		int free = game.categoryIDsAll["PZ ANIMALS"];
		int pack1 = game.categoryIDsAll["PZ INSECTS"];
		int tenthAddon = game.categoryIDsAll["PZ WINTER"];
		int ninthAddon = game.categoryIDsAll["PZ NUMBERWORDS"];
		int rate = game.categoryIDsAll["PZ TECHNOLOGY"];

		Assert.Equal(1, game.GetCategoryType(free));
		Assert.Equal(4, game.GetCategoryType(pack1));
		Assert.Equal(2, game.GetCategoryType(tenthAddon));
		Assert.Equal(3, game.GetCategoryType(rate));

		Assert.True(game.CheckCategoryAvailability(free));
		Assert.False(game.CheckCategoryAvailability(pack1));
		Assert.True(game.CheckCategoryAvailability(ninthAddon));
		Assert.False(game.CheckCategoryAvailability(tenthAddon));
		Assert.False(game.CheckCategoryAvailability(rate));

		Globals.savegame.pack1 = true;
		Assert.True(game.CheckCategoryAvailability(pack1));
	}
}
