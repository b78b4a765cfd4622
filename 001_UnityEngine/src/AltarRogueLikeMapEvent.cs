/*
 * Runs the altar event on a rogue-like map tile. Setup resolves the tile's altar data and its
 * dictionary entity. Activation adds Pray, Touch and Leave buttons according to the party, and
 * each button stores a choice in result and calls Deactivate. OnDeactivate then applies that
 * choice: Touch runs the entity's buff on the party, Pray shifts the current location's sinmeter,
 * and both mark the tile visited and advance quest-item quests through ProcessQuests. The returned
 * ELoadInfoMask gathers the state areas each step reported as changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AltarRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
    public enum EAltarEventResult
    {
        LEAVE,
        TOUCH,
        PRAY
    }
    
	private RogueLikeTileAltarInfo altarInfo;
    private LocationAltarEntity altarEntity;
    /// <summary>
    /// Holds LEAVE, the enum's zero value, until a button handler sets it; OnDeactivate switches on
    /// it to decide what to apply.
    /// </summary>
    private EAltarEventResult result;
    
    protected override bool OnSetupState(RogueLikeTile tile)
    {
        // Returns false when the tile has no altar info or its altarId matches no
        // LocationAltarEntity. It returns true only when both resolve, and OnActivate and
        // OnDeactivate then read altarEntity without null checks.
        this.altarInfo = tile.info.altar;
        if (this.altarInfo == null)
        {
            return false;
        }
        
        this.altarEntity = GameDictionaries.GetEntityById<int, LocationAltarEntity>(this.altarInfo.altarId);
        if (this.altarEntity == null)
        {
            return false;
        }
        
        return true;
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		this.altarInfo = null;
        this.altarEntity = null;
	}

	protected override bool OnActivate()
	{
	    SetLocalizedTitle("RogueLikeEvents/Altar/Name");
        
	    // Pray is offered only if a party member has the entity's PrayCharacterType and the
	    // altar's sinmeter change is non-zero; a change of zero hides the button.
	    List<CharacterInfo> praysCharacters = GamerController.gamer.partyInfo.GetCharactersByCharacterType(this.altarEntity.PrayCharacterType, EPartyLocation.PARTY);
        if (praysCharacters.Count > 0 && this.altarEntity.PraySinmeterChange != 0)
        {
            // The sinmeter is read once, when the buttons are built, so the enabled state reflects
            // the value at activation; with a sinmeter of 0 the button is shown but disabled.
            int sinmeterValue = GamerController.gamer.GetCurrentLocation().sinmeter;
            string sinmeterChangeString = LocalizationUtils.ToLocalizedSinmeterChange(this.altarEntity.PraySinmeterChange);
            this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, false, GlobalAssetsController.RogueLikeEventScaleButtonPrefab, x => {
                x.SetupLocalizedText("Glossary/Action/Pray", " (" + sinmeterChangeString + ")");
                x.SetEnabled(sinmeterValue > 0);
            }, this.OnPressPrayButton);
        }
        
        // Touch needs a party member of TouchCharacterType, while Leave below is always added, so
        // the window always has at least one button.
        List<CharacterInfo> touchesCharacters = GamerController.gamer.partyInfo.GetCharactersByCharacterType(this.altarEntity.TouchCharacterType, EPartyLocation.PARTY);
        if (touchesCharacters.Count > 0)
        {
            this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, false, GlobalAssetsController.RogueLikeEventScaleButtonPrefab, x => {
                x.SetupLocalizedText("Glossary/Action/Touch");
            }, this.OnPressTouchButton);   
        }
        
	    this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventScaleButtonPrefab, x => {
            x.SetupLocalizedText("Glossary/Action/Leave");
        }, this.OnPressLeaveButton);
        
	    return true;
	}

	protected override ELoadInfoMask OnDeactivate()
	{
        ELoadInfoMask loadInfoMask = (ELoadInfoMask) 0;

        // The LAST_USED position is cleared for every choice, including Leave, so LOCATION is
        // always in the mask.
        RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
        loadInfoMask |= ELoadInfoMask.LOCATION;

        switch (this.result)
        {
            case EAltarEventResult.TOUCH:
                // Touch wraps the entity's single TouchBuffElement in a buff action aimed at the
                // current position and runs it on the party, merging the mask that Run returns.
                ActionElement[] taskElements = new ActionElement[]
                {
                    ActionElement.CreateBuff(new BuffElement[] { this.altarEntity.TouchBuffElement }, EActionTaskTargetPosition.TARGET_CURRENT_POSITION, 0),
                };
                ActTasks actTasks = ActTasks.Create(StaticCharacters.EMPTY, taskElements);
                loadInfoMask |= actTasks.Run(GamerController.gamer.partyInfo.party);

                loadInfoMask |= this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                loadInfoMask |= this.ProcessQuests();
                break;

            case EAltarEventResult.PRAY:
                ELoadInfoMask outLoadMask;
                // ChangeSinmeter reports its own mask through the out parameter, and that mask is
                // merged like the others.
                GamerController.gamer.GetCurrentLocation().ChangeSinmeter(this.altarEntity.PraySinmeterChange, out outLoadMask);
                loadInfoMask |= outLoadMask;

                loadInfoMask |= this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                loadInfoMask |= this.ProcessQuests();
                break;

            // Leave applies nothing and leaves the tile status unchanged.
            case EAltarEventResult.LEAVE:
                // nothing
                break;
        }

        return loadInfoMask;
	}

    /// <summary>
    /// Advances each quest of the current location whose current stage is QUEST_ITEMS, using this
    /// tile's type. Rewards are pooled into one RewardsInfo, and its items are added to the
    /// inventory at the end. Each failed lookup logs an error and returns an empty mask before any
    /// quest is touched.
    /// </summary>
    private ELoadInfoMask ProcessQuests()
    {
        ELoadInfoMask loadInfoMask = (ELoadInfoMask) 0;

        IRogueLikeQuestHandler handlerBase = QuestHandlers.GetHandler(ELocationQuestType.QUEST_ITEMS);
        if (handlerBase == null)
        {
            logger.Error("ProcessQuests: handler is null for type " + ELocationQuestType.QUEST_ITEMS);
            return loadInfoMask;
        }
        if (!(handlerBase is QuestItemsQuestHandler))
        {
            logger.Error("ProcessQuests: handler not null, but have strage type " + handlerBase.GetType() + " instead " + TypeOf<QuestItemsQuestHandler>.Name);
            return loadInfoMask;
        }

        RogueLikeLocationInfo currentLocationInfo = GamerController.gamer.GetLocationById(RogueLikeController.LocationId);
        if (currentLocationInfo == null)
        {
            logger.Error("ProcessQuests: current " + TypeOf<RogueLikeLocationInfo>.Name + " + is null");
            return loadInfoMask;
        }

        List<AbstractQuestInfo> questInfos = new List<AbstractQuestInfo>();
        QuestProcessor.CollectQuests(GamerController.gamer.questsInfo, currentLocationInfo, questInfos);

        RewardsInfo rewards = new RewardsInfo();
        QuestItemsQuestHandler handler = handlerBase as QuestItemsQuestHandler;
        // Quests with no current state, or whose current stage has another type, are skipped, so
        // only QUEST_ITEMS stages reach the handler.
        for (int i = 0; i < questInfos.Count; i++)
        {
            AbstractQuestInfo questInfo = questInfos[i];
            QuestStateInfo stateInfo = questInfo.GetCurrentState();
            QuestId questId = new QuestId(questInfo.questType, questInfo.questId);

            if (stateInfo == null)
            {
                continue;
            }

            ELocationQuestType stateType = stateInfo.stateType;
            if (stateType != ELocationQuestType.QUEST_ITEMS)
            {
                continue;
            }

            handler.Process(currentLocationInfo.id, questId, questInfo.GetCurrentState().stateIdx, null, this.tile.type, rewards);
        }

        // INVENTORY is added only when AddItems reports that it processed the pooled reward items.
        bool processed = GamerController.gamer.inventoryInfo.AddItems(rewards.items);
        if (processed)
        {
            loadInfoMask |= ELoadInfoMask.INVENTORY;
        }

        return loadInfoMask;
    }

    /// <summary>
    /// Presses made while an effect is playing are ignored, so the choice cannot change mid-effect;
    /// the Touch and Leave handlers follow the same pattern.
    /// </summary>
    private void OnPressPrayButton(CommonEventButton button)
    {
        if (this.isAnyEffectPlaying)
        {
            return;
        }

        this.result = EAltarEventResult.PRAY;
        this.Deactivate();
    }

    private void OnPressTouchButton(CommonEventButton button)
    {
        if (this.isAnyEffectPlaying)
        {
            return;
        }

        this.result = EAltarEventResult.TOUCH;
        this.Deactivate();
    }

    private void OnPressLeaveButton(CommonEventButton button)
    {
        if (this.isAnyEffectPlaying)
        {
            return;
        }

        this.result = EAltarEventResult.LEAVE;
        this.Deactivate();
    }
}
