/*
 * Shows a button that teleports the party to a given camp tile. SetupButton stores the tile and
 * marks it ready only when the camp's turnsPenalty is zero or less, then picks the greyscale,
 * sprite and label to match; a null tile hides the button. A press on a ready button cancels any
 * pending ability and hands RogueLikeController two coroutines. The first plays departure effects
 * at the party's current tile, and the second plays arrival effects, uses the camp tile and saves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RogueLikeMapHUDWindowFindBestCampButton : AbstractUIItem
{
    [SerializeField]
    private LocalizedText label;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Button button;
    [SerializeField]
    private Sprite availableSprite;
    [SerializeField]
    private Sprite unavailableSprite;

    private Material greyscaleMaterial;

    public RogueLikeTile tile
    {
        get;
        private set;
    }
    public bool isReady
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();

        if (image != null && image.material != null)
        {
            // A private copy of the material keeps the greyscale change local to this button.
            greyscaleMaterial = new Material(image.material); image.material = greyscaleMaterial;
        }
    }

    public void SetupButton(RogueLikeTile tile)
    {
        this.tile = tile;

        if (this.tile != null)
        {
            gameObject.SetActive(true);

            var turnsPenalty = tile.info.camp.turnsPenalty;
            // Example: a penalty of 3 makes the button grey, shows the unavailable sprite and
            // writes "3" as the label text. A penalty of 0 gives full colour, the available sprite
            // and no text.
            isReady = turnsPenalty <= 0;

            if (greyscaleMaterial != null)
            {
                greyscaleMaterial.SetFloat("_GrayscaleAmount", isReady ? 0 : 1);
            }

            if (isReady)
            {
                if (label != null)
                {
                    label.LocaleKey = string.Empty;
                    label.AdditionalText = string.Empty;
                }

                if (image != null)
                {
                    image.sprite = availableSprite;
                }
            }
            else
            {
                if (label != null)
                {
                    label.LocaleKey = string.Empty;
                    label.AdditionalText = turnsPenalty.ToString();
                }

                if (image != null)
                {
                    image.sprite = unavailableSprite;
                }
            }
        }
        else
        {
            // isReady is cleared together with tile, so both checks in OnPressButton fail while
            // the button is hidden.
            isReady = false;
            gameObject.SetActive(false);
        }
    }
    public void OnPressButton()
    {
        if (GamerController.gamer.partyInfo.IsPartyAlive() && tile != null && isReady)
        {
            RogueLikeController.CancelAbility();

            var position = RogueLikeController.GetPosition(ERogueLikePositionType.LAST_POSITION);
            var fromTile = RogueLikeController.GetTile(position);

            // The iterator methods are only called here to create the enumerators; their bodies
            // run when RogueLikeController iterates them, the first with the departure tile and
            // the second with the camp tile.
            RogueLikeController.Teleport(tile, BeforeTeleportCoroutine(fromTile), AfterTeleportCoroutine(tile));
        }
    }
    private IEnumerator BeforeTeleportCoroutine(RogueLikeTile tile)
    {
        yield return RogueLikeController.BeforeTeleportCoroutine(tile, ERogueLikeVfxPosition.CHARACTER_FOOT_POSITION, BuiltinSettingsController.RogueLikeEventCampBeforeActivationVfxId, BuiltinSettingsController.RogueLikeEventCampBeforeActivationDelay01, BuiltinSettingsController.RogueLikeEventCampBeforeActivationSoundId);
    }
    private IEnumerator AfterTeleportCoroutine(RogueLikeTile tile)
    {
        yield return RogueLikeController.AfterTeleportCoroutine(tile, ERogueLikeVfxPosition.CHARACTER_FOOT_POSITION, BuiltinSettingsController.RogueLikeEventCampAfterActivationVfxId, BuiltinSettingsController.RogueLikeEventCampAfterActivationDelay01, BuiltinSettingsController.RogueLikeEventCampAfterActivationSoundId);


        // The tile is used only after the arrival effects finish, and the mask it reports selects
        // what gamer.Save writes for this location.
        ELoadInfoMask saveMask;
        tile.Use(out saveMask);

        GamerController.gamer.Save(saveMask, RogueLikeController.LocationId);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
