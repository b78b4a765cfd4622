/*
 * Reports what the player knows about monster types: a per-character info mask, counts of entities
 * whose mask passes a check, and sets of known strengths and weaknesses. Each query has an
 * overload that reads the current gamer from GamerController and passes its party and bestiary
 * data to an explicit overload, so the explicit overloads work with any data. A missing gamer,
 * party or bestiary is logged and gives an empty result (a zero mask or a new empty set) instead
 * of an exception.
 */
using System.Collections.Generic;

public static class BestiaryHelper
{
    static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(BestiaryHelper));

    /// <summary>
    /// Counts entities of the given level whose sub type bit is set in characterSubTypeMask and
    /// whose bestiary mask passes mask.Has(inspectedMask).
    /// </summary>
    public static int GetBestiaryCountByMask(ECharacterSubType characterSubTypeMask, ECharacterInfoMask inspectedMask, int level = 1)
    {
        int result = 0;

        var entities = GameDictionaries.GetCharacterEntitiesByLevel(level);
        for (int i = 0; i < entities.Count; ++i)
        {
            var entity = entities[i];
            if (entity == null) continue;

            // The mask is cast to byte, so only sub types 0 to 7 can match. For example, SubType 2
            // needs the bit with value 4.
            bool s = (((byte)characterSubTypeMask & (1 << (byte)entity.SubType)) != 0);
            if (!s) continue;

            var mask = BestiaryHelper.GetBestiaryMask(entity.BaseId, entity.Level);
            if (mask.Has(inspectedMask))
            {
                ++result;
            }
        }

        return result;
    }

    public static ECharacterInfoMask GetBestiaryMask(int baseId, int level = 1)
    {
        var gamer = GamerController.gamer;
        if (gamer == null)
        {
            logger.Error("GetBestiaryMask: gamer is null");
            return 0;
        }

        return BestiaryHelper.GetBestiaryMask(gamer.partyInfo, gamer.bestiaryInfo, baseId, level);
    }

    public static ECharacterInfoMask GetBestiaryMask(PartyInfo partyInfo, BestiaryInfo bestiaryInfo, int baseId, int level)
    {
        if (partyInfo == null)
        {
            logger.Error("GetBestiaryMask: partyInfo is null");
            return 0;
        }

        // A character the player has in the party, in any location, counts as fully known and gets
        // every info bit without a bestiary lookup. That is why this check comes before the
        // bestiary null check.
        if (partyInfo.ContainsCharacterByBaseId(baseId, EPartyLocation.ALL))
        {
            return EnumUtils.ALL_CHARACTER_INFO_MASK;
        }

        if (bestiaryInfo == null)
        {
            logger.Error("GetBestiaryMask: bestiaryInfo is null");
            return 0;
        }

        var characterInfo = bestiaryInfo.GetCharacterInfo(baseId);
        // Otherwise the mask is derived from the static dictionaries and the stored info for this
        // base id at the given level.
        return GameDictionaries.GetCharacterInfoMask(baseId, level, characterInfo);
    }

    public static HashSet<ECharacterWeakness> GetBestiaryStrengths(int baseId)
    {
        var gamer = GamerController.gamer;
        if (gamer == null)
        {
            logger.Error("GetBestiaryStrengths: gamer is null");
            return new HashSet<ECharacterWeakness>();
        }

        return BestiaryHelper.GetBestiaryStrengths(gamer.bestiaryInfo, baseId);
    }

    public static HashSet<ECharacterWeakness> GetBestiaryStrengths(BestiaryInfo bestiaryInfo, int baseId)
    {
        if (bestiaryInfo == null)
        {
            logger.Error("GetBestiaryStrengths: bestiaryInfo is null");
            // The fallback is a new set on every call, so callers can modify it without affecting
            // other callers.
            return new HashSet<ECharacterWeakness>();
        }

        return bestiaryInfo.GetKnownStrengths(baseId);
    }

    public static HashSet<ECharacterWeakness> GetBestiaryWeaknesses(int baseId)
    {
        var gamer = GamerController.gamer;
        if (gamer == null)
        {
            logger.Error("GetBestiaryWeaknesses: gamer is null");
            return new HashSet<ECharacterWeakness>();
        }

        return BestiaryHelper.GetBestiaryWeaknesses(gamer.bestiaryInfo, baseId);
    }

    public static HashSet<ECharacterWeakness> GetBestiaryWeaknesses(BestiaryInfo bestiaryInfo, int baseId)
    {
        if (bestiaryInfo == null)
        {
            logger.Error("GetBestiaryWeaknesses: bestiaryInfo is null");
            return new HashSet<ECharacterWeakness>();
        }

        return bestiaryInfo.GetKnownWeaknesses(baseId);
    }
}
