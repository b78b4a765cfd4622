/*
 * Maps an ECharacterParam to the matching stat property of a CharacterEntity. The nine base stats
 * return the entity's stored value, while the multiplier and change parameters return 0.
 */
using System;

public static class GameDictionariesExtensions
{
    public static int GetParamValue(this CharacterEntity entity, ECharacterParam param)
    {
        // With a null entity, the stat cases throw a NullReferenceException, but the cases that
        // return 0 never touch the entity.
        switch (param)
        {
            case ECharacterParam.HP:
                return entity.ParamHP;
            case ECharacterParam.RAGE:
                return entity.ParamRage;
            case ECharacterParam.POWER:
                return entity.ParamPower;
            case ECharacterParam.SPEED:
                return entity.ParamSpeed;
            case ECharacterParam.EVASION:
                return entity.ParamEvasion;
            case ECharacterParam.ARMOR:
                return entity.ParamArmor;
            case ECharacterParam.CRITICAL_CHANCE:
                return entity.ParamCriticalChance;
            case ECharacterParam.BLOCK_CHANCE:
                return entity.ParamBlockChance;
            case ECharacterParam.BLOCK_PERCENT:
                return entity.ParamBlockPercent;
            case ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER:
            case ECharacterParam.MAGIC_DAMAGE_MULTIPLIER:
            case ECharacterParam.PHYSICS_DAMAGE_CHANGE:
            case ECharacterParam.MAGIC_DAMAGE_CHANGE:
            case ECharacterParam.HP_REGENERATION_MULTIPLIER:
                return 0;
            // Any value without a case, including a newly added enum member, throws an Exception
            // with the message "unknown " followed by the parameter name. A new parameter
            // therefore needs its own case here.
            default:
                throw new Exception("unknown " + param);
        }
    }
}
