/*
 * Holds a numeric stat as a base value plus owned modifiers: PLUS modifiers add to the buff, and
 * MULTIPLIER modifiers scale the base. Each Add, Remove and ChangeBaseValue recomputes the float
 * and ceiling-rounded int forms, and fires the change events when the value or buff moved. Do
 * suspends recomputation while its action runs. FormulaMultiply applies the current value as a
 * percentage, and GetBuffString formats the buff for display.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Modifier {
    /// <summary>
    /// Compared by reference in Remove(object), which removes every modifier with this owner.
    /// </summary>
    public object owner;
    public EModifierType type;
    public float value;

    public Modifier(object owner, EModifierType type, float value) {
        this.owner = owner;
        this.type = type;
        this.value = value;
    }
}

public class ModifierFloat {
    public Action<int> onChanged;
    public Action<float, float> onValueChanged;
    public Action<float> onDeltaChanged;
    
    public float floatBase { get; private set; }
    public int intBase { get; private set; }

    public float floatBuff { get; private set; }
    public int intBuff { get; private set; }

    public float floatValue { get; private set; }
    public int intValue { get; private set; }

    /// <summary>
    /// While true, Recalculate returns at once. Changes made inside Do therefore leave the derived
    /// values stale, with no events, until the next Add, Remove or ChangeBaseValue after Do
    /// returns.
    /// </summary>
    private bool isDryRun = false;

    private readonly List<Modifier> modifiers = new List<Modifier>();

    public ModifierFloat(float baseValue) {
        this.floatBase = baseValue;
        this.intBase = Mathf.CeilToInt(baseValue);

        this.Recalculate();
    }

    /// <summary>
    /// Any exception from the action is caught and discarded, and finally clears the flag either
    /// way.
    /// </summary>
    public void Do(Action action) {
        try {
            this.isDryRun = true;
            
            if (action != null) {
                action();
            }
        }
        catch (Exception) {
        }
        finally {
            this.isDryRun = false;
        }
    }

    public void ChangeBaseValue(float baseValue) {
        this.floatBase = baseValue;
        this.intBase = Mathf.CeilToInt(baseValue);

        this.Recalculate();
    }

    public Modifier Add(object owner, EModifierType type, float value) {
        var mod = new Modifier(owner, type, value);
        this.modifiers.Add(mod);
        
        this.Recalculate();
        
        return mod;
    }

    /// <summary>
    /// Static, so one list serves every instance. Matches are removed after the scan so that
    /// modifiers is not changed while it is being iterated.
    /// </summary>
    private static readonly List<Modifier> toRemoveList = new List<Modifier>();
    public void Remove(object owner) {
        toRemoveList.Clear();
        
        for (int i = 0; i < this.modifiers.Count; i++) {
            if (this.modifiers[i].owner == owner) {
                toRemoveList.Add(this.modifiers[i]);
            }
        }

        if (toRemoveList.Count > 0) {
            for (int i = 0; i < toRemoveList.Count; i++) {
                this.modifiers.Remove(toRemoveList[i]);
            }
            toRemoveList.Clear();
            
            this.Recalculate();            
        }
    }

    public void Remove(Modifier mod) {
        var index = -1;
        for (int i = 0; i < this.modifiers.Count; i++) {
            if (this.modifiers[i] == mod) {
                index = i;
                break;
            }
        }

        if (index != -1) {
            this.modifiers.RemoveAt(index);
            
            this.Recalculate();
        }
    }

    /// <summary>
    /// Example: base 10 with PLUS 3 and MULTIPLIERs 1.5 and 2 gives total 3, buff 3 + 10 × (3 − 1)
    /// = 23, and value 33. Multipliers scale only the base, never the PLUS part.
    /// </summary>
    private void Recalculate() {
        if (this.isDryRun) {
            return;
        }
        
        float plus = 0;
        float total = 1;
        for (int i = 0; i < this.modifiers.Count; i++) {
            if (this.modifiers[i].type == EModifierType.PLUS) {
                plus += this.modifiers[i].value;
            } else if (this.modifiers[i].type == EModifierType.MULTIPLIER) {
                total *= this.modifiers[i].value;
            }
        }

        var floatOldValue = this.floatValue;
        var floatNow = plus + this.floatBase * (total - 1);
        var floatValue = this.floatBase + floatNow;
        
        // Events fire only when the value or buff moved. For example, adding a MULTIPLIER of 1
        // changes neither and fires nothing.
        var changed = this.floatValue != floatValue || this.floatBuff != floatNow;
        
        this.floatBuff = floatNow;
        this.intBuff = Mathf.CeilToInt(this.floatBuff);

        this.floatValue = floatValue;
        // CeilToInt rounds up, so 10.2 gives 11 and -1.5 gives -1.
        this.intValue = Mathf.CeilToInt(this.floatValue);

        if (changed) {
            if (this.onChanged != null) {
                this.onChanged(
                    this.intValue
                );
            }

            if (this.onValueChanged != null) {
                this.onValueChanged(
                    this.floatBase,
                    this.floatBuff
                );
            }

            if (this.onDeltaChanged != null) {
                this.onDeltaChanged(
                    this.floatValue - floatOldValue
                );
            }
        }
    }

    /// <summary>
    /// Treats intValue as a percent change: value 200 with intValue 15 gives 230, and with -30
    /// gives 140. The result is floored.
    /// </summary>
    public int FormulaMultiply(int value) {
        if (this.intValue != 0) {
            return Mathf.FloorToInt(value * (100 + this.intValue) / 100f);
        }

        return value;
    }

    public float FormulaMultiply(float value) {
        if (this.floatValue != 0) {
            return Mathf.Floor(value * (100 + this.floatValue) / 100f);
        }

        return value;
    }

    public string GetBuffString() {
        GetBuffString(this.intBuff, out var value, out var color);
        
        return value.Colorize(color);
    }

    /// <summary>
    /// Positive buffs show as "(+5)" in the positive color. Negatives show as "(-3)" in the
    /// negative color, since the number carries its own sign. Zero gives an empty string in the
    /// neutral color.
    /// </summary>
    public static void GetBuffString(int buffValue, out string buffString, out Color buffColor) {
        buffString = String.Empty;
        buffColor = Color.white;
        
        if (buffValue > 0) {
            buffString = $"(+{buffValue})";
            buffColor = GlobalAssetsController.PositiveColor;
        } else if (buffValue == 0) {
            buffString = String.Empty;
            buffColor = GlobalAssetsController.NeutralColor;
        } else {
            buffString = $"({buffValue})";
            buffColor = GlobalAssetsController.NegativeColor;
        }
    }
}
