/// <summary>
/// Copies a location difficulty entity's boss ids, placeholder subtype and enemy ids, and builds
/// levels as a RandomList that pairs 1, 2 and 3 with the entity's Level1, Level2 and Level3.
/// </summary>
public class RogueLikeDifficultyInfo {
	public int bossId;
	public int bossRoomId;
	public ECharacterPlaceholderSubtype bossPlaceholderSubtype;
	public int[] enemyIds;
	public RandomList<RandomInt> levels;
	
	private RogueLikeDifficultyInfo() { }

	public RogueLikeDifficultyInfo(LocationDifficultyEntity entity) {
		bossId = entity.BossId;
		bossRoomId = entity.BossRoomId;
		bossPlaceholderSubtype = entity.BossPlaceholderType;
		enemyIds = entity.EnemyIds;
		levels = new RandomList<RandomInt>();
		levels.Add(new RandomInt(1, entity.Level1));
		levels.Add(new RandomInt(2, entity.Level2));
		levels.Add(new RandomInt(3, entity.Level3));
	}
}
