/*
 * Camp event built on the shared fountain-style rest flow. Its rest actions come from an action
 * scheme looked up by a built-in setting id. Resting is allowed only while the camp's turnsPenalty
 * is zero or below. Completing a rest resets that penalty to the configured value and asks the
 * controller for the best camp tile, so this camp refuses rest until turnsPenalty is zero or below
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using Jurassic;
using Jurassic.Library;

public class CampRogueLikeMapEvent : AbstractFountainRogueLikeMapEvent
{
    private RogueLikeTileCampInfo campInfo;
    private ActionSchemeEntity actionSchemeEntity;

    protected override string titleLocaleKey
    {
        get
        {
            return "RogueLikeEvents/Camp/Name";
        }
    }

    protected override ActionElement[] useActionElements
    {
        get
        {
            return this.actionSchemeEntity.Elements;
        }
    }

    /// <summary>
    /// Fails when the tile has no camp info or the configured action scheme id resolves to no
    /// entity.
    /// </summary>
    protected override bool OnSetupState(RogueLikeTile tile)
    {
        this.campInfo = tile.info.camp;
        if (this.campInfo == null)
        {
            return false;
        }

        this.actionSchemeEntity = GameDictionaries.GetEntityById<int, ActionSchemeEntity>(BuiltinSettingsController.RogueLikeEventCampUseActionSchemeId);
        if (this.actionSchemeEntity == null)
        {
            return false;
        }

        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.campInfo = null;
        this.actionSchemeEntity = null;
    }

    protected override bool CanRest()
    {
        return this.campInfo.turnsPenalty <= 0;
    }

    protected override ELoadInfoMask OnRestComplete()
    {
        this.campInfo.turnsPenalty = BuiltinSettingsController.GameplayCampTurnsPenalty;
        RogueLikeController.FindBestCampTile();
        return ELoadInfoMask.LOCATION;
    }
}
