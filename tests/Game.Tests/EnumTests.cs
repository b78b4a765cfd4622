using System.Collections.Generic;
using Xunit;

public class EnumTests
{
	[Fact]
	public void MasksTestEveryBitOfAFlagAndAnyOfSeveral()
	{
		// a tile status is checked against a mask of allowed statuses
		Assert.True(RogueLikeTile.CheckStatus(ERogueLikeTileStatus.VISITED, ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED | ERogueLikeTileStatus.VISITED));
		Assert.False(RogueLikeTile.CheckStatus(ERogueLikeTileStatus.UNAVAILABLE, ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED));
		// a combined flag needs all its bits; several flags need any
		Assert.False(ELoadInfoMask.STATS.Has(ELoadInfoMask.STATS_ACTS_STATE));
		Assert.True((ELoadInfoMask.STATS | ELoadInfoMask.ACTS).Has(ELoadInfoMask.STATS_ACTS_STATE));
		Assert.True(EDamageFactor.BLOCK.Has(EDamageFactor.EVADE, EDamageFactor.BLOCK));
		Assert.False(EDamageFactor.CRITICAL.Has(EDamageFactor.EVADE, EDamageFactor.BLOCK));
		// saving "all" writes every part of the gamer's save
		foreach (ELoadInfoMask part in new[] { ELoadInfoMask.GAMER, ELoadInfoMask.PARTY, ELoadInfoMask.INVENTORY, ELoadInfoMask.BESTIARY, ELoadInfoMask.QUESTS,
			ELoadInfoMask.CRAFTS, ELoadInfoMask.ACTS, ELoadInfoMask.TUTORIAL, ELoadInfoMask.STATS, ELoadInfoMask.LOCATION })
		{
			Assert.True(EnumUtils.ALL_LOAD_INFO_MASK.Has(part), part.ToString());
		}
		Assert.True(EnumUtils.ALL_CHARACTER_INFO_MASK.Has(ECharacterInfoMask.NAME | ECharacterInfoMask.PAGE | ECharacterInfoMask.HEALTH | ECharacterInfoMask.POWER
			| ECharacterInfoMask.PARAMS | ECharacterInfoMask.ATTRIBUTES1 | ECharacterInfoMask.ATTRIBUTES2 | ECharacterInfoMask.ATTRIBUTES3));
	}

	[Fact]
	public void MaskListsAndStringsNameEachSetFlag()
	{
		Assert.Equal(new List<ERogueLikeTileType> { ERogueLikeTileType.CHEST, ERogueLikeTileType.SHOP }, EnumUtils.ToMaskList(ERogueLikeTileType.SHOP | ERogueLikeTileType.CHEST));
		Assert.Equal("KNOWN | BLOCKED", (ERogueLikeTileMark.BLOCKED | ERogueLikeTileMark.KNOWN).ToFlagsString());
		Assert.Equal("NONE", ERogueLikeTileMark.NONE.ToFlagsString());
	}
}
