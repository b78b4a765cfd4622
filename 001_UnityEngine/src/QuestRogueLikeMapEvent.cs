/*
 * Runs a quest tile. Setup finds the quest stored at the tile's coordinates and its entity, and
 * activation offers a start button and a Leave button. The start button hands control to
 * QuestProcessor with a seed built from the tile's position, and its callback records success and
 * deactivates. OnDeactivate then completes the quest, moves it to reward claim, marks the tile
 * visited when the quest has reached that status, and schedules a delayed task that spawns a new
 * random quest in the location.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class QuestRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
	private RogueLikeQuestInfo questInfo;
    private LocationQuestEntity questEntity;
    /// <summary>
    /// Set only by the ProcessQuest callback on success and reset by Leave; OnDeactivate reads it
    /// to decide whether to complete the quest.
    /// </summary>
    private bool isCompleted;
    
	protected override bool OnSetupState(RogueLikeTile tile)
    {
	    this.questInfo = RogueLikeController.Quests.GetQuestByTile(tile.x, tile.y);
        if (this.questInfo == null)
        {
            return false;
        }

	    this.questEntity = GameDictionaries.GetEntityById<int, LocationQuestEntity>(this.questInfo.questId);
        if (this.questEntity == null)
        {
            return false;
        }

        return true;
    }

	protected override void OnDestroy()
	{
	    base.OnDestroy();
	    
	    this.questInfo = null;
	    this.questEntity = null;
	}
    
    protected override bool OnActivate()
    {
        this.SetLocalizedTitle(this.questEntity.NameLocaleKey);

        string questButtonLocaleKey = string.Empty;
        // A custom visual supplies both the button text key and a sprite loaded from Resources by
        // name; otherwise the default quest-start text is used and the icon is left unchanged.
        if (this.questEntity.UseCustomEventVisual)
        {
            questButtonLocaleKey = this.questEntity.CustomEventVisualButtonLocaleKey;
            Sprite iconPrefab = Resources.Load<Sprite>(this.questEntity.CustomEventVisualSpriteName);
            this.ChangeIcon(iconPrefab);
        }
        else
        {
            questButtonLocaleKey = "Glossary/Action/QuestStarting";
        }
        
        this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventScaleButtonPrefab, x => {
            x.SetupLocalizedText(questButtonLocaleKey);
        }, this.OnPressQuest);
        this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, false, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
            x.SetupLocalizedText("Glossary/Action/Leave");
        }, this.OnPressLeave);

        return true;
    }

    private void OnPressQuest(CommonEventButton button)
    {
        // The window's canvas is hidden while the quest runs; deactivation then comes from the
        // callback.
        this.window.visibleCanvas = false;

        // The seed passed to ProcessQuest is built from the tile's coordinates.
        int seed = Randomx.PseudoSeed(this.tile.x, this.tile.y);
        QuestProcessor.ProcessQuest(this.questInfo, this.questEntity, (bool completed) => {
            if (completed)
            {
                this.isCompleted = true;
            }
                
            this.Deactivate();
        }, seed);
    }

    private void OnPressLeave(CommonEventButton button)
    {
        // Leaving forces isCompleted to false, so OnDeactivate skips completion.
        this.isCompleted = false;
        this.Deactivate();
    }

    protected override ELoadInfoMask OnDeactivate()
    {
        ELoadInfoMask loadInfoMask = (ELoadInfoMask) 0;

        int locationId = RogueLikeController.LocationId;
        int seed = RogueLikeController.Seed;

        RogueLikeLocationInfo roglikeLocation = GamerController.gamer.GetLocationById(locationId);

        // The LAST_USED position is cleared on the location info fetched by id, whether the player
        // left or completed the quest.
        roglikeLocation.ClearPosition(ERogueLikePositionType.LAST_USED);
        loadInfoMask |= ELoadInfoMask.LOCATION;

        if (this.isCompleted)
        {
            Vector2i position = new Vector2i(this.tile.x, this.tile.y);
            AbstractQuestInfo existsQuestInfo = RogueLikeController.Quests.GetQuestByTile(position);
            if (existsQuestInfo != null)
            {
                // REWARD_CLAIM is attempted only when the COMPLETED change returned a mask other
                // than NONE; both masks are then merged.
                ELoadInfoMask questLoadInfoMask = existsQuestInfo.ChangeStatus(EQuestInfoStatus.COMPLETED);
                if (questLoadInfoMask != ELoadInfoMask.NONE)
                {
                    questLoadInfoMask |= existsQuestInfo.ChangeStatus(EQuestInfoStatus.REWARD_CLAIM);
                    loadInfoMask |= questLoadInfoMask;
                }
                // The tile is marked visited based on the quest's resulting status, so a quest
                // already at REWARD_CLAIM marks it even when the changes above reported nothing.
                if (existsQuestInfo.status == EQuestInfoStatus.REWARD_CLAIM)
                {
                    loadInfoMask |= this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                }

                int newQuestId;
                int newQuestGroupId;
                // The replacement quest is picked with the location's seed, not the tile seed, and
                // is spawned later through a delayed task on this location rather than now.
                bool newQuestIdFound = RogueLikeController.Quests.GetRandomQuestId(locationId, seed, out newQuestId, out newQuestGroupId);
                if (newQuestIdFound)
                {
                    RogueLikeDelayedTaskInfo delayedTaskInfo = RogueLikeDelayedTaskInfo.CreateSpawnQuest(newQuestId, newQuestGroupId);
                    IRogueLikeDelayedTask delayedTask = DelayedTasks.Create(delayedTaskInfo);
                    RogueLikeController.DelayedTask.AddDelayedTask(roglikeLocation, delayedTask);
                    logger.Debug("OnRogueLikeMapQuestWindowClose: planning new quest info, questId=" + newQuestId);
                }
                else
                {
                    logger.Debug("OnRogueLikeMapQuestWindowClose: can't planning to create new quest info, maybe you need more quests?");
                }
            }
            else
            {
                logger.Error("OnRogueLikeMapQuestWindowClose: can't complete quest in tile=" + position);
            }
        }

        return loadInfoMask;
    }
}
