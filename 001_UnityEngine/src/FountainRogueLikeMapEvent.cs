/*
 * Fountain event on the shared rest flow. Its title and rest actions both come from the
 * LocationFountainEntity that the tile's fountainId resolves to. Resting is always allowed, and
 * completing it marks the tile visited; the method returns LOCATION rather than the mask that
 * ChangeStatus gives.
 */
using UnityEngine;
using UnityEngine.UI;
using Jurassic;
using Jurassic.Library;

public class FountainRogueLikeMapEvent : AbstractFountainRogueLikeMapEvent
{
    private RogueLikeTileFountainInfo fountainInfo;
    private LocationFountainEntity fountainEntity;

    protected override string titleLocaleKey
    {
        get
        {
            return this.fountainEntity.NameLocaleKey;
        }
    }

    protected override ActionElement[] useActionElements
    {
        get
        {
            return this.fountainEntity.Elements;
        }
    }
    
    /// <summary>
    /// Fails when the tile has no fountain info or its fountainId matches no entity.
    /// </summary>
    protected override bool OnSetupState(RogueLikeTile tile)
    {
        this.fountainInfo = tile.info.fountain;
        if (this.fountainInfo == null)
        {
            return false;
        }

        this.fountainEntity = GameDictionaries.GetEntityById<int, LocationFountainEntity>(this.fountainInfo.fountainId);
        if (this.fountainEntity == null)
        {
            return false;
        }

        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.fountainInfo = null;
        this.fountainEntity = null;
    }

    protected override bool CanRest()
    {
        return true;
    }

    protected override ELoadInfoMask OnRestComplete()
    {
        this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
        return ELoadInfoMask.LOCATION;
    }
}
