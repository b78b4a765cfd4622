/*
 * Expands a flag enum value into the list of its defined members whose bits are set, and joins
 * them into text such as WEAPON | SHIELD. Two static masks combine the listed character and load
 * flags. ToMaskString builds on ToMaskList and turns the null that ToMaskList returns for a
 * non-enum type into a marker string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public static class EnumUtils
{
    public static ECharacterInfoMask ALL_CHARACTER_INFO_MASK = ECharacterInfoMask.MODIFICATIONS | ECharacterInfoMask.WEAPON | ECharacterInfoMask.SHIELD | ECharacterInfoMask.ARMOR;
    public static ELoadInfoMask ALL_LOAD_INFO_MASK = ELoadInfoMask.MODIFICATIONS | ELoadInfoMask.WEAPON | ELoadInfoMask.SHIELD | ELoadInfoMask.ARMOR | ELoadInfoMask.WEARABLE | ELoadInfoMask.PET | ELoadInfoMask.UPGRADES | ELoadInfoMask.PLAYER;

    public static List<T> ToMaskList<T>(T mask) where T : struct, IConvertible
    {
        if (!typeof(Enum).IsAssignableFrom(typeof(T))) {
            return null;
        }

        var result = new List<T>();
        // Values are compared as 32-bit ints. A member equal to 0 never matches, and a member with
        // several bits is listed when any one of them is set.
        var bitMask = mask.ToInt32(NumberFormatInfo.InvariantInfo);

        var values = (T[])(Enum.GetValues(typeof(T)));
        for (var i = 0; i < values.Length; i++) {
            var intValue = values[i].ToInt32(NumberFormatInfo.InvariantInfo);
            var has = (bitMask & intValue) != 0;
            if (has) {
                result.Add(values[i]);
            }
        }

        return result;
    }

    public static string ToMaskString<T>(T mask) where T : struct, IConvertible
    {
        var list = EnumUtils.ToMaskList(mask);
        if (list == null) {
            return "UNKNOWN_TYPE_" + typeof(T);
        }

        string result = string.Empty;
        for (int i = 0; i < list.Count; i++) {
            if (result.Length > 0) {
                result += " | ";
            }
            result += list[i];
        }

        // An empty list, for example from a mask of 0, gives NONE.
        return string.IsNullOrEmpty(result) ? "NONE" : result;
    }
}
