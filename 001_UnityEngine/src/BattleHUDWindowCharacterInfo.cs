/*
 * Shows one character's icon, health and rage bars, parameter labels and a row of passive-effect
 * items, and keeps them current through the character's events. SetupCharacter first fills
 * everything from the character's current state, then subscribes to health, rage and stack add,
 * change and remove events. OnDestroy removes those same handlers, drops the character and empties
 * the item dictionary. The mask decides which values are shown and which are replaced by "???".
 * Every label write goes through a parameter-to-Text dictionary that Awake builds, and all
 * SetParamItem overloads end in one final write.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public class BattleHUDWindowCharacterInfo : AbstractUIItem
{
	[SerializeField]
	private HorizontalLayoutGroup layout;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private UIEffect iconEffect;

	[SerializeField]
	private ImageProgressBar healthProgressBar;

	[SerializeField]
	private ImageProgressBar rageProgressBar;

	[SerializeField]
	private List<CharacterParamLabel> characterValuesList;

	[SerializeField]
	private PassiveEffectStackItem passiveEffectStackPrefab;

	[SerializeField]
	private RectTransform buffLayout;

	/// <summary>
	/// Maps each parameter to the Text label that shows it, built once in Awake from
	/// characterValuesList.
	/// </summary>
	private readonly Dictionary<ECharacterParam, Text> characterParamValuesItems = new Dictionary<ECharacterParam, Text>();

	/// <summary>
	/// Holds one spawned item per passive-effect stack, so the remove event can find the item to
	/// destroy and the add handler can skip a stack it already shows.
	/// </summary>
	private readonly Dictionary<IPassiveEffectStack, PassiveEffectStackItem> buffsDict = new Dictionary<IPassiveEffectStack, PassiveEffectStackItem>();

	public Character character
	{
		get;
		private set;
	}

	public ECharacterInfoMask mask
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake();
		// Must run before any label is written, since SetParamItem only writes to parameters
		// present in this dictionary.
		CharacterParamLabel.FillParamItems(this.characterValuesList, this.characterParamValuesItems);
	}

	/// <summary>
	/// pixelOffset becomes the left padding of the layout; the mask is stored so that the later
	/// health and rage events apply the same hiding rules.
	/// </summary>
	public void SetupCharacter(Character character, ECharacterInfoMask mask, int pixelOffset)
	{
		this.character = character;
		this.mask = mask;
		if (this.icon != null)
		{
			this.icon.sprite = character.icon;
			this.icon.color = Utils.ChangeAlpha(this.icon.color, 1f);
		}
		// The handlers are called once directly, so the bars show current values before any change
		// event arrives.
		this.OnCharacterHealthChanged(character.curHealth, character.maxHealth);
		character.onHealthChanged += new Action<int, int>(this.OnCharacterHealthChanged);
		this.OnCharacterRageChanged(character.curRage, character.maxRage);
		character.onRageChanged += new Action<int, int>(this.OnCharacterRageChanged);
		// Stacks that already exist are passed through the add handler before subscribing, so
		// pre-existing effects get items too.
		for (int i = 0; i < this.character.buffManager.passiveEffectStacks.Count; i++)
		{
			IPassiveEffectStack passiveEffectStack = this.character.buffManager.passiveEffectStacks.GetPassiveEffectStack(i);
			this.OnPassiveEffectStackAdded(passiveEffectStack);
		}
		this.character.buffManager.passiveEffectStacks.onAdded += new Action<IPassiveEffectStack>(this.OnPassiveEffectStackAdded);
		this.character.buffManager.passiveEffectStacks.onChanged += new Action<IPassiveEffectStack>(this.OnPassiveEffectStackChanged);
		this.character.buffManager.passiveEffectStacks.onRemoved += new Action<IPassiveEffectStack>(this.OnPassiveEffectStackRemoved);
		// When POWER is hidden, the "???" goes to the PHYSICS_POWER label rather than the POWER
		// label.
		if (mask.Has(ECharacterInfoMask.POWER))
		{
			this.SetParamItemAllInOne(ECharacterParam.POWER, character.GetParam(ECharacterParam.POWER));
		}
		else
		{
			this.SetParamItem(ECharacterParam.PHYSICS_POWER, "???");
		}
		if (mask.Has(ECharacterInfoMask.PARAMS))
		{
			this.SetParamItem(ECharacterParam.EVASION, character.GetParam(ECharacterParam.EVASION));
			this.SetParamItem(ECharacterParam.SPEED, character.GetParam(ECharacterParam.SPEED));
			this.SetParamItem(ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER, character.GetParam(ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER));
			this.SetParamItem(ECharacterParam.MAGIC_DAMAGE_MULTIPLIER, character.GetParam(ECharacterParam.MAGIC_DAMAGE_MULTIPLIER));
			this.SetParamItem(ECharacterParam.ARMOR, character.GetParam(ECharacterParam.ARMOR));
			this.SetParamItem(ECharacterParam.CRITICAL_CHANCE, character.GetParam(ECharacterParam.CRITICAL_CHANCE));
		}
		else
		{
			this.SetParamItem(ECharacterParam.EVASION, "???");
			this.SetParamItem(ECharacterParam.SPEED, "???");
			this.SetParamItem(ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER, "???");
			this.SetParamItem(ECharacterParam.MAGIC_DAMAGE_MULTIPLIER, "???");
			this.SetParamItem(ECharacterParam.ARMOR, "???");
			this.SetParamItem(ECharacterParam.CRITICAL_CHANCE, "???");
		}
		this.SetLayoutOffset(pixelOffset);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removing works because a new delegate for the same method on the same object compares
		// equal to the one that was added.
		if (this.character != null)
		{
			this.character.onHealthChanged -= new Action<int, int>(this.OnCharacterHealthChanged);
			this.character.onRageChanged -= new Action<int, int>(this.OnCharacterRageChanged);
			this.character.buffManager.passiveEffectStacks.onAdded -= new Action<IPassiveEffectStack>(this.OnPassiveEffectStackAdded);
			this.character.buffManager.passiveEffectStacks.onChanged -= new Action<IPassiveEffectStack>(this.OnPassiveEffectStackChanged);
			this.character.buffManager.passiveEffectStacks.onRemoved -= new Action<IPassiveEffectStack>(this.OnPassiveEffectStackRemoved);
			this.character = null;
		}
		this.mask = (ECharacterInfoMask)0;
		UIUtils.Clear<IPassiveEffectStack, PassiveEffectStackItem>(this.buffsDict);
	}

	public void SetLayoutOffset(int pixelOffset)
	{
		if (this.layout != null)
		{
			// A new RectOffset replaces all padding: for example, pixelOffset 12 gives left 12 and
			// zero on the other three sides.
			this.layout.padding = new RectOffset(pixelOffset, 0, 0, 0);
		}
	}

	public void OnCharacterHealthChanged(int curHealth, int maxHealth)
	{
		if (this.iconEffect != null)
		{
			// Full tone level when health is zero or below, none otherwise.
			this.iconEffect.toneLevel = ((curHealth <= 0) ? 1f : 0f);
		}
		this.SetParamSlider(this.healthProgressBar, curHealth, maxHealth);
		if (this.mask.Has(ECharacterInfoMask.HEALTH))
		{
			this.SetParamItem(ECharacterParam.HP, curHealth, maxHealth, 0);
		}
		else
		{
			this.SetParamItem(ECharacterParam.HP, "???", "???", 0);
		}
	}

	public void OnCharacterRageChanged(int curRage, int maxRage)
	{
		this.SetParamSlider(this.rageProgressBar, curRage, maxRage);
		// Rage values are hidden or shown by the HEALTH flag, the same flag used for health.
		if (this.mask.Has(ECharacterInfoMask.HEALTH))
		{
			this.SetParamItem(ECharacterParam.RAGE, curRage, maxRage, 0);
		}
		else
		{
			this.SetParamItem(ECharacterParam.RAGE, "???", "???", 0);
		}
	}

	public void SetParamSlider(ImageProgressBar progressBar, int curValue, int maxValue)
	{
		if (progressBar != null)
		{
			// Gives the fill ratio, for example 30 of 120 gives 0.25. A maxValue of 0 yields 0 and
			// avoids float division, which would give NaN or infinity. The result is not clamped,
			// so a value above the maximum gives more than 1.
			progressBar.progress = ((maxValue != 0) ? ((float)curValue / (float)maxValue) : 0f);
		}
	}

	private void SetParamItem(ECharacterParam param, int curValue, int maxValue, int buffValue)
	{
		// The label shows "cur/max": for example, 45 and 100 give "45/100".
		this.SetParamItem(param, curValue + "/" + maxValue, (buffValue != 0) ? buffValue.ToString() : string.Empty, Color.white);
	}

	private void SetParamItem(ECharacterParam param, string curValue, string maxValue, int buffValue)
	{
		this.SetParamItem(param, curValue + "/" + maxValue, (buffValue != 0) ? buffValue.ToString() : string.Empty, Color.white);
	}

	/// <summary>
	/// Shows the modifier's single combined intValue with no buff part; a null modifier shows 0.
	/// </summary>
	private void SetParamItemAllInOne(ECharacterParam param, ModifierFloat mod)
	{
		if (mod != null)
		{
			this.SetParamItem(param, mod.intValue, 0);
		}
		else
		{
			this.SetParamItem(param, 0, 0);
		}
	}

	/// <summary>
	/// Splits the modifier into its base value and its buff value; a null modifier shows 0.
	/// </summary>
	private void SetParamItem(ECharacterParam param, ModifierFloat mod)
	{
		if (mod != null)
		{
			this.SetParamItem(param, mod.intBase, mod.intBuff);
		}
		else
		{
			this.SetParamItem(param, 0, 0);
		}
	}

	private void SetParamItem(ECharacterParam param, int value, int buffValue)
	{
		string text;
		Color color;
		// GetBuffString turns the buff number into the buff text and its color.
		ModifierFloat.GetBuffString(buffValue, out text, out color);
		this.SetParamItem(param, value.ToString(), text, color);
	}

	private void SetParamItem(ECharacterParam param, string value)
	{
		this.SetParamItem(param, value, string.Empty, Color.white);
	}

	private void SetParamItem(ECharacterParam param, string value, string buffValue, Color buffColor)
	{
		// A parameter with no configured label is skipped without error.
		if (this.characterParamValuesItems.ContainsKey(param))
		{
			this.characterParamValuesItems[param].text = value;
		}
	}

	private void OnPassiveEffectStackAdded(IPassiveEffectStack stack)
	{
		// Ignores a stack that is already tracked, and does nothing when no prefab is assigned.
		if (!this.buffsDict.ContainsKey(stack) && this.passiveEffectStackPrefab != null)
		{
			PassiveEffectStackItem passiveEffectStackItem = UnityEngine.Object.Instantiate<PassiveEffectStackItem>(this.passiveEffectStackPrefab);
			// The item receives buffLayout before it is bound to its stack.
			passiveEffectStackItem.SetupScript(this.buffLayout);
			passiveEffectStackItem.SetupStack(stack);
			this.buffsDict.Add(stack, passiveEffectStackItem);
		}
	}

	private void OnPassiveEffectStackChanged(IPassiveEffectStack stack)
	{
	}

	private void OnPassiveEffectStackRemoved(IPassiveEffectStack stack)
	{
		if (this.buffsDict.ContainsKey(stack))
		{
			PassiveEffectStackItem passiveEffectStackItem = this.buffsDict[stack];
			// The entry is removed before DestroySelf, so the dictionary holds no item that is
			// being destroyed.
			this.buffsDict.Remove(stack);
			passiveEffectStackItem.DestroySelf();
			passiveEffectStackItem = null;
		}
	}
}
