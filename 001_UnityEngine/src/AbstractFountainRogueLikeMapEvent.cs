/*
 * Runs the event panel for a rest tile. It offers a Rest button, enabled only when CanRest allows
 * it, and a Leave button, and both close the panel through Deactivate. The isVisited flag they set
 * decides whether OnDeactivate applies the rest.
 */
using Coffee.UIExtensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractFountainRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
    [SerializeField]
    private GameObject iconPrefabUnavailable = null;
    [SerializeField]
    private AudioClip useAudioClip = null;

    protected abstract string titleLocaleKey { get; }
    protected abstract ActionElement[] useActionElements { get; }

    private bool isVisited = false;

    protected virtual bool CanRest()
    {
        return true;
    }

    protected override bool OnActivate()
    {
        SetLocalizedTitle(titleLocaleKey);
        
        // Picks the normal or unavailable icon so the tile shows whether resting is possible.
        bool canUseFountain = CanRest();
        if(canUseFountain)
        {
            ChangeIcon(iconPrefab);
        }
        else
        {
            ChangeIcon(iconPrefabUnavailable);
        }

        window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, canUseFountain,
            GlobalAssetsController.RogueLikeEventButtonWithTextPrefab,
            (CommonEventButton x) =>
            {
                x.SetupLocalizedText("Glossary/Action/Rest");
                x.SetEnabled(canUseFountain);
            },
            OnUseCamp
        );
        
        window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.EXIT, !canUseFountain,
            GlobalAssetsController.RogueLikeEventButtonWithTextPrefab,
            (CommonEventButton x) =>
            {
                x.SetupLocalizedText("Glossary/Action/Leave");
            },
            OnLeaveCamp
        );

        return true;
    }

    /// <summary>
    /// Always clears LAST_USED and requests a LOCATION save, so leaving also resolves the tile.
    /// After a rest it also runs the subclass action elements on the party, plays the sound,
    /// processes tile-type global buffs and calls OnRestComplete, merging every returned mask.
    /// </summary>
    protected override ELoadInfoMask OnDeactivate()
    {
        ELoadInfoMask loadInfo = (ELoadInfoMask)0;
        RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
        loadInfo |= ELoadInfoMask.LOCATION;

        if(isVisited)
        {
            if(useActionElements != null)
            {
                // The actions run with StaticCharacters.EMPTY as the acting character and the
                // current party as the target.
                ActTasks task = ActTasks.Create(StaticCharacters.EMPTY, useActionElements);
                loadInfo |= task.Run(GamerController.gamer.partyInfo.party);
            }

            GlobalSoundController.PlayCustomSound(useAudioClip);
            loadInfo |= ProcessGlobalBuff();

            loadInfo |= OnRestComplete();
        }
        
        return loadInfo;
    }


    private void OnUseCamp(CommonEventButton button)
    {
        isVisited = true;

        Deactivate();
    }

    private void OnLeaveCamp(CommonEventButton button)
    {
        isVisited = false;

        Deactivate();
    }

    protected abstract ELoadInfoMask OnRestComplete();
}
