/*
 * Runs a map tile that offers a random event. Setup looks up the tile's event record in the game
 * dictionary, and activation adds one choice button for each element whose required character type
 * is present in the party. Picking a choice rolls a weighted answer. Depending on the answer, the
 * swapper turns the tile into a battle, trap, chest or altar, an item is granted, or nothing
 * happens. The location's sinmeter then moves by a random amount within the element's range and
 * the gamer is saved, after which OnDeactivate uses the newEventType flag set by that choice to
 * either reuse the tile next frame or mark it visited.
 */
using System;
using UnityEngine;

public class RandomEventRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
	private RogueLikeTileRandomEventInfo randomEventInfo;
	private LocationRandomEventEntity randomEventEntity;
	/// <summary>
	/// OnUse sets this from the swapper's result, or to false for item and nothing answers, and
	/// OnDeactivate branches on it.
	/// </summary>
	private bool newEventType;

	/// <summary>
	/// Returns false when the tile has no random event or its id has no dictionary entry;
	/// OnActivate dereferences randomEventEntity without a null check.
	/// </summary>
	protected override bool OnSetupState(RogueLikeTile tile)
	{
		this.randomEventInfo = tile.info.randomEvent;
		bool result;
		if (this.randomEventInfo == null)
		{
			result = false;
		}
		else
		{
			this.randomEventEntity = GameDictionaries.GetEntityById<int, LocationRandomEventEntity>(this.randomEventInfo.randomEventId);
			result = (this.randomEventEntity != null);
		}
		return result;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.randomEventInfo = null;
		this.randomEventEntity = null;
	}

	protected override bool OnActivate()
	{
		base.SetLocalizedTitle(this.randomEventEntity.NameLocaleKey);
		GameObject icon = Resources.Load<GameObject>(this.randomEventEntity.EventIconName);
		this.ChangeIcon(icon);
		int buttonsCount = 0;
		if (this.randomEventEntity.Elements.Length > 0)
		{
			for (int i = 0; i < this.randomEventEntity.Elements.Length; i++)
			{
				// Declared inside the loop, so each button's delegates capture their own element
				// rather than the last one.
				RandomEventElement eventElement = this.randomEventEntity.Elements[i];
				RandomEventCharacterType randomEventCharacterType = eventElement.RequiredCharacterType;
				bool available = false;
				// Elements open to all skip the party check; otherwise at least one character of
				// the required type must be in the party itself, not in another party location.
				if (randomEventCharacterType.AvailableForAll)
				{
					available = true;
				}
				else
				{
					var charactersByCharacterType = GamerController.gamer.partyInfo.GetCharactersByCharacterType(randomEventCharacterType.CharacterType, EPartyLocation.PARTY);
					available = (charactersByCharacterType.Count > 0);
				}
				if (available)
				{
					// The sinmeter range is shown after the choice name in parentheses.
					string changeString = LocalizationUtils.ToLocalizedSinmeterChange(eventElement.SinmeterChangeMin, eventElement.SinmeterChangeMax);
					this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventScaleButtonPrefab, delegate(CommonEventButton x)
					{
						x.SetupLocalizedText(eventElement.NameLocaleKey, " (" + changeString + ")");
					}, delegate(CommonEventButton btn)
					{
						this.OnUse(btn, eventElement);
					});
					buttonsCount++;
				}
			}
		}
		// If no element qualified, a single Leave button is added; its OnUse call passes a null
		// element, which just deactivates.
		if (buttonsCount == 0)
		{
			this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventScaleButtonPrefab, delegate(CommonEventButton x)
			{
				x.SetupLocalizedText("Glossary/Action/Leave", new string[0]);
			}, delegate(CommonEventButton btn)
			{
				this.OnUse(btn, null);
			});
		}
		return true;
	}

	protected override ELoadInfoMask OnDeactivate()
	{
		ELoadInfoMask eloadInfoMask = (ELoadInfoMask)0;
		// A swapped tile is used again next frame as its new type instead of being marked visited.
		if (this.newEventType)
		{
			eloadInfoMask |= ELoadInfoMask.LOCATION;
			RogueLikeController.UseTileNextFrame(base.tile);
		}
		else
		{
			// Otherwise the event is finished: the tile becomes visited and the last-used position
			// is cleared.
			eloadInfoMask |= base.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
			RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
			eloadInfoMask |= ELoadInfoMask.LOCATION;
		}
		return eloadInfoMask;
	}

	private void OnUse(CommonEventButton button, RandomEventElement element)
	{
		// Presses are ignored while the window animates.
		if (this.window.isAnimationPlaying)
		{
			return;
		}
		// A null element from the Leave button, or an element with no answers, ends the event with
		// no sinmeter change.
		RandomEventAnswerElement answer = (element == null) ? null : this.GetAnswer(element);
		if (answer == null)
		{
			this.Deactivate();
			return;
		}
		int locationId = RogueLikeController.LocationId;
		int locationLevel = RogueLikeController.LocationLevel;
		LocationEntity locationEntity = GameDictionaries.GetEntityById<int, LocationEntity>(locationId);
		// Missing location or difficulty data is logged, and the event ends before any answer is
		// applied.
		if (locationEntity == null)
		{
			this.logger.Error("location entity with id=" + locationId + " is null");
			this.Deactivate();
			return;
		}
		RogueLikeDifficultyInfo locationDifficultyByLevel = RogueLikeController.GetLocationDifficultyByLevel(locationEntity, locationLevel);
		if (locationDifficultyByLevel == null)
		{
			this.logger.Error("difficulty is null for " + TypeOf<LocationEntity>.Name + " with id=" + locationEntity.Id + " and level=" + locationLevel);
			this.Deactivate();
			return;
		}
		// The answer text is shown with Deactivate as its callback and the choice buttons are
		// cleared; OnDeactivate reads the newEventType value set below.
		this.window.RunNotify(answer.AnswerLocaleKey, new Action(this.Deactivate));
		this.window.Clear();
		ERogueLikeRandomEventAnswerType answerType = answer.AnswerType;
		if (answerType != ERogueLikeRandomEventAnswerType.BATTLE)
		{
			switch (answerType)
			{
			case ERogueLikeRandomEventAnswerType.TRAP:
				this.newEventType = RogueLikeController.Swapper.UpdateTile(ERogueLikeTileType.TRAP, base.tile, locationEntity, locationDifficultyByLevel);
				break;
			case ERogueLikeRandomEventAnswerType.CHEST:
				this.newEventType = RogueLikeController.Swapper.UpdateTile(ERogueLikeTileType.CHEST, base.tile, locationEntity, locationDifficultyByLevel);
				break;
			case ERogueLikeRandomEventAnswerType.ALTAR:
				this.newEventType = RogueLikeController.Swapper.UpdateTile(ERogueLikeTileType.ALTAR, base.tile, locationEntity, locationDifficultyByLevel);
				break;
			case ERogueLikeRandomEventAnswerType.ITEMS:
			{
				// ITEMS grants one randomly chosen item element; if the pick is null, it is logged
				// instead.
				ItemElement itemElement = answer.items_itemIds.Random<ItemElement>();
				if (itemElement != null)
				{
					GamerController.gamer.inventoryInfo.AddItem(new ItemInfo(itemElement.ItemId, itemElement.Amount));
				}
				else
				{
					this.logger.Error(string.Concat(new object[]
					{
						"randomItem is null into ",
						answer.AnswerType,
						" with AnswerLocaleKey=",
						answer.AnswerLocaleKey
					}));
				}
				this.newEventType = false;
				break;
			}
			case ERogueLikeRandomEventAnswerType.NOTHING:
				this.newEventType = false;
				break;
			}
		}
		else
		{
			this.newEventType = RogueLikeController.Swapper.UpdateTile(ERogueLikeTileType.BATTLE, base.tile, locationEntity, locationDifficultyByLevel);
		}
		// The sinmeter change applies after every answer. For example, min -2 and max 3 pass the
		// bounds -2 and 4 to Randomx.Range, and the mask returned by ChangeSinmeter drives the
		// save.
		RogueLikeLocationInfo locationById = GamerController.gamer.GetLocationById(locationId);
		if (locationById != null)
		{
			ELoadInfoMask loadInfoMask;
			int deltaSinmeter = Randomx.Range(element.SinmeterChangeMin, element.SinmeterChangeMax + 1);
			locationById.ChangeSinmeter(deltaSinmeter, out loadInfoMask);
			GamerController.gamer.Save(loadInfoMask, locationById.id);
		}
	}

	/// <summary>
	/// Wraps each answer with its AnswerWeight in a RandomList and returns the value of the entry
	/// it picks. Null or empty Answers yield null, which OnUse treats as leaving.
	/// </summary>
	private RandomEventAnswerElement GetAnswer(RandomEventElement element)
	{
		RandomEventAnswerElement[] answers = element.Answers;
		RandomEventAnswerElement result;
		if (answers == null || answers.Length == 0)
		{
			result = null;
		}
		else
		{
			RandomList<RandomRandomEventAnswerElement> randomList = new RandomList<RandomRandomEventAnswerElement>();
			for (int i = 0; i < answers.Length; i++)
			{
				RandomEventAnswerElement randomEventAnswerElement = answers[i];
				randomList.Add(new RandomRandomEventAnswerElement(randomEventAnswerElement, randomEventAnswerElement.AnswerWeight));
			}
			result = randomList.GetRandom().Value;
		}
		return result;
	}
}
