/*
 * Binds a hero's CharacterInfo to a list button. SetupCharacter subscribes to the record's health
 * and fitting events, then fills the fitting slots, icon, name and health text, and wires the
 * click. A health change redraws the label and, when a queue was given, pushes a damage-or-heal
 * notice onto it; a fitting change redraws just that slot. OnDestroy unsubscribes from both
 * events, so the record stops calling into a destroyed item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary> A hero's button in the management and church windows: icon, name, health, the fitting slots (by EFittingItemSlot) where it has them; its health changes go to the window's queue. </summary>
public abstract class AbstractManagementWindowCharacterItem : AbstractSelectableUIItem, IChangesInfoTarget
{
	[SerializeField]
	private Button button;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private LocalizedText nameLabel;
	[SerializeField]
	private Text healthLabel;
	[SerializeField]
	private ManagementWindowInventoryFittingItem[] fittingItems;

	private ChangesInfoQueue changesInfoQueue;

	public CharacterInfo characterInfo { get; private set; }

	public Transform transformForChangesInfo { get { return transform; } }

	protected override void OnDestroy()
	{
		if (characterInfo != null)
		{
			characterInfo.onHealthChanged -= OnHealthChanged;
			characterInfo.onFittingChanged -= OnFittingChanged;
			characterInfo = null;
		}
		changesInfoQueue = null;
		base.OnDestroy();
	}

	public void SetupCharacter<T>(CharacterInfo characterInfo, ChangesInfoQueue queue, Action<T> onButtonClick) where T : AbstractManagementWindowCharacterItem
	{
		this.characterInfo = characterInfo;
		changesInfoQueue = queue;
		characterInfo.onHealthChanged += OnHealthChanged;
		characterInfo.onFittingChanged += OnFittingChanged;
		// The array index is the slot: element i stands for (EFittingItemSlot)i. A slot with no
		// key in the hero's fitting is hidden, and a null array skips the loop.
		for (int i = 0; fittingItems != null && i < fittingItems.Length; i++)
		{
			fittingItems[i].SetupSlot((EFittingItemSlot)i, characterInfo);
			fittingItems[i].gameObject.SetActive(characterInfo.fitting.ContainsKey((EFittingItemSlot)i));
			OnFittingChanged((EFittingItemSlot)i);
		}

		CharacterEntity entity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterInfo.baseId, characterInfo.level);
		if (icon != null && entity != null)
		{
			icon.sprite = Resources.Load<Sprite>(entity.IconName);
		}
		if (nameLabel != null)
		{
			nameLabel.LocaleKey = entity != null ? entity.NameLocaleKey : string.Empty;
		}
		UpdateHealth();

		if (button != null)
		{
			// The caller's handler gets this item cast with "as T", so if T is not this item's
			// actual type the handler receives null.
			button.onClick.AddListener(() =>
			{
				if (onButtonClick != null)
				{
					onButtonClick(this as T);
				}
			});
			button.onClick.AddListener(OnPlayButtonClick);
		}
	}

	private void OnHealthChanged(ChangeHealthInfo info)
	{
		UpdateHealth();
		if (changesInfoQueue != null)
		{
			changesInfoQueue.Add(new ChangesInfo(this, Vector2.zero, new DamageAndHealChangesInfoData(false, info.damageWeakness, info.damageFactor, info.delta, info.resist)));
		}
	}

	private void OnFittingChanged(EFittingItemSlot slot)
	{
		if (fittingItems != null && (int)slot < fittingItems.Length)
		{
			// A slot with no item gets null from SetupItem. Slots past the end of the array are
			// ignored.
			fittingItems[(int)slot].SetupItem(characterInfo.fitting.TryGetValue(slot, out ItemInfo item) ? item : null);
		}
	}

	private void UpdateHealth()
	{
		if (healthLabel != null && characterInfo != null)
		{
			healthLabel.text = characterInfo.curHealth + "/" + characterInfo.maxHealth;
		}
	}
}
