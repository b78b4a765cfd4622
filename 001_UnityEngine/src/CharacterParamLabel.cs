/*
 * Serializable pair linking a character parameter to a Text label, with a helper that rebuilds a
 * parameter-to-label dictionary from a list of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct CharacterParamLabel
{
    [SerializeField]
    public ECharacterParam paramType;

    [SerializeField]
    public Text label;

    public static void FillParamItems(List<CharacterParamLabel> list, Dictionary<ECharacterParam, Text> dict)
    {
        dict.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            // When one parameter appears twice in the list, the later entry replaces the earlier
            // one.
            if (!dict.ContainsKey(list[i].paramType))
            {
                dict.Add(list[i].paramType, list[i].label);
            }
            else
            {
                dict[list[i].paramType] = list[i].label;
            }
        }
    }
}
