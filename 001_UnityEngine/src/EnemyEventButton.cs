/*
 * Event button for one enemy. SetupEnemy keeps the enemy's index, entity, id and extra level, then
 * fills in the name, level, icon and health bar. The name and level are shown only when the
 * bestiary mask for the enemy's base id and level grants NAME, and the HP numbers only when it
 * grants HP_INFO. Otherwise they appear as "???".
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyEventButton : AbstractEventButton
{
	[SerializeField] private Image icon;
	[SerializeField] private LocalizedText levelLabel;
	[SerializeField] private ImageProgressBar healthProgress;
	[SerializeField] private Text healthLabel;

	public int idx { get; private set; }
	public CharacterEntity entity { get; private set; }
	public CharacterIdAndPlaceholderAndHealth characterId { get; private set; }
	public int additionalLevel { get; private set; }

	public void SetupEnemy(int idx, CharacterEntity entity, CharacterIdAndPlaceholderAndHealth characterId, int additionalLevel)
	{
		this.idx = idx;
		this.entity = entity;
		this.characterId = characterId;
		this.additionalLevel = additionalLevel;

		var bestiaryMask = BestiaryHelper.GetBestiaryMask(characterId.baseId, characterId.level);

		text = bestiaryMask.Has(ECharacterInfoMask.NAME) ? LocaleResources.GetStringByName(entity.NameLocaleKey) : "???";

		if (levelLabel != null)
		{
			levelLabel.AdditionalText = bestiaryMask.Has(ECharacterInfoMask.NAME) ? (characterId.level.ToString()) : "???";

			// A positive extra level is appended in one colour and a negative one in another; zero
			// appends nothing.
			if (additionalLevel > 0)
				levelLabel.AdditionalText += (additionalLevel).ToPrettyString().Colorize("#FE541C");
			else if (additionalLevel < 0)
				levelLabel.AdditionalText += (additionalLevel).ToPrettyString().Colorize("#FFBB00FF");
		}

		if (icon != null)
		{
			var spriteAsset = Resources.Load<Sprite>(entity.IconName);
			icon.sprite = spriteAsset;
		}

		// The scaled HP is passed as the current value and the entity's base HP as the maximum.
		// For example, 150 over 100 fills the bar (progress clamped to 1), and the label reads
		// 150/100.
		int originalMaxHp = entity.ParamHP;
		int newMaxHp = characterId.CalculateHp(originalMaxHp);

		UpdateState(newMaxHp, originalMaxHp, true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		entity = null;
	}

	public void UpdateState(int curHp, int maxHp, bool instantHpUpdate)
	{
		if (healthProgress != null)
		{
			float progress = Mathf.Clamp01((float)curHp / maxHp);

			if (instantHpUpdate)
				healthProgress.SetProgress(progress);
			else
				healthProgress.progress = progress;
		}

		var bestiaryMask = BestiaryHelper.GetBestiaryMask(characterId.baseId, characterId.level);

		if (healthLabel != null)
			healthLabel.text = (bestiaryMask.Has(ECharacterInfoMask.HP_INFO) ? (curHp + "/" + maxHp) : "???/???");
	}
}
