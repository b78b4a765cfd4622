/*
 * Builds a team's member list and item list in one of two ways. The first takes player-side
 * character infos and an inventory, with every placeholder subtype set to UNDEFINED. The second
 * takes enemy entries whose hp is derived from the max HP for their base id and level.
 * SortByPlaceholderSubtype is a comparison that puts members with a defined placeholder subtype
 * ahead of undefined ones.
 */
using System.Collections.Generic;

public class TeamInfo
{    
    public List<CharacterInfoAndPlaceholder> memberIds { get; private set; }
    public List<ItemInfo> itemIds { get; private set; }

    /// <summary>
    /// Both arrays are required; members and items are added in array order into new lists.
    /// </summary>
    public TeamInfo(CharacterInfo[] memberInfos, ItemInfo[] inventory) {
        memberIds = new List<CharacterInfoAndPlaceholder>();
        for (int i = 0; i < memberInfos.Length; i++)
        {
            CharacterInfo memberInfo = memberInfos[i];
            memberIds.Add(new CharacterInfoAndPlaceholder(memberInfo, ECharacterPlaceholderSubtype.UNDEFINED));
        }

        itemIds = new List<ItemInfo>();
        for (int i = 0; i < inventory.Length; i++)
        {
            ItemInfo itemInfo = inventory[i];
            itemIds.Add(itemInfo);
        }
    }

    public TeamInfo(List<CharacterIdAndPlaceholderAndHealth> enemyIds)
    {
        memberIds = new List<CharacterInfoAndPlaceholder>();
        for (int i = 0; i < enemyIds.Count; i++)
        {
            CharacterIdAndPlaceholderAndHealth idAndPlaceholderAndHealth = enemyIds[i];
            // Entries whose baseId is zero or negative are skipped, so the member count can be
            // smaller than enemyIds.Count.
            if (idAndPlaceholderAndHealth.baseId > 0)
            {
                // Max HP comes from the dictionaries by base id and level; CalculateHp then turns
                // it into this entry's current hp.
                int maxHp = GameDictionaries.GetCharacterParamByCharacterEntityId(idAndPlaceholderAndHealth.baseId, idAndPlaceholderAndHealth.level, ECharacterParam.HP);
                int hp = idAndPlaceholderAndHealth.CalculateHp(maxHp);
                
                var memberInfo = CreateCharacterInfo(idAndPlaceholderAndHealth.baseId, idAndPlaceholderAndHealth.level, idAndPlaceholderAndHealth.placeholderSubtype, hp);
                memberIds.Add(memberInfo);
            }
        }
        itemIds = new List<ItemInfo>();
    }

    /// <summary>
    /// Splits a level-based id into its base id and level, then builds the member at full HP
    /// through the next overload.
    /// </summary>
    private CharacterInfoAndPlaceholder CreateCharacterInfo(int id, ECharacterPlaceholderSubtype placeholderSubtype)
    {
        LevelBased.LevelBasedGenerator.CalculateBaseIdAndLevel<CharacterEntity>(id, out object unlevelBasedId, out int level);
        return CreateCharacterInfo((int)unlevelBasedId, level, placeholderSubtype);
    }

    private CharacterInfoAndPlaceholder CreateCharacterInfo(int baseId, int level, ECharacterPlaceholderSubtype placeholderSubtype)
    {
        int hp = GameDictionaries.GetCharacterParamByCharacterEntityId(baseId, level, ECharacterParam.HP);
        return CreateCharacterInfo(baseId, level, placeholderSubtype, hp);
    }

    private CharacterInfoAndPlaceholder CreateCharacterInfo(int baseId, int level, ECharacterPlaceholderSubtype placeholderSubtype, int hp)
    {
        return new CharacterInfoAndPlaceholder(new CharacterInfo(baseId, level, hp), placeholderSubtype);
    }

    /// <summary>
    /// Returns 0 when both subtypes are defined or both are UNDEFINED, so it leaves their relative
    /// order open; List.Sort is not stable. Example: x defined and y UNDEFINED gives -1, so x comes
    /// first.
    /// </summary>
    public static int SortByPlaceholderSubtype(CharacterInfoAndPlaceholder x, CharacterInfoAndPlaceholder y)
    {
        if (x.placeholderSubtype != ECharacterPlaceholderSubtype.UNDEFINED && y.placeholderSubtype == ECharacterPlaceholderSubtype.UNDEFINED) return -1;
        else if (x.placeholderSubtype == ECharacterPlaceholderSubtype.UNDEFINED && y.placeholderSubtype != ECharacterPlaceholderSubtype.UNDEFINED) return 1;
        else return 0;
    }
}
