/*
 * Checks that the level generator turns a character's formula strings into one entity for each
 * level, from 1 up to the origin's Level.
 */
using System.Collections.Generic;
using LevelBased;
using Xunit;

public class LevelBasedTests
{
	[Fact]
	public void GeneratesEachLevelFromJavaScriptFormulas()
	{
		CharacterEntity origin = "[{\"Id\": 7, \"Level\": 3, \"GenParamHP\": \"70 + level * 12\", \"GenParamPower\": \"levelMax * 10 + level\"}]".FromJson<CharacterEntity[]>()[0];

		List<CharacterEntity> levels = LevelBasedGenerator.Generate(origin);

		Assert.Equal(3, levels.Count);
		for (int level = 1; level <= 3; level++)
		{
			CharacterEntity entity = levels[level - 1];
			Assert.Equal(7 * 1000000 + level, entity.Id);
			Assert.Equal(7, entity.BaseId);
			Assert.Equal(level, entity.Level);
			Assert.Equal(70 + level * 12, entity.ParamHP);
			// levelMax is the origin's Level, 3, so Power is 3 * 10 + level: 31, 32 and 33.
			Assert.Equal(30 + level, entity.ParamPower);
		}
	}
}
