/*
 * Shows character banter through two BanterSubController components on this GameObject: one for
 * gamer characters and one for enemies. After the battle initializes it listens to the static
 * Character selection and damage events. On a random chance it forwards each event to the sub
 * controller for that character's side. ShowBanter lets callers show a given locale key, or a
 * random one from an array, next to a character.
 */
using UnityEngine;

public class BattleBanterController : MonoBehaviour
{
    #region Const

    /// <summary>
    /// Chances passed to Randomx.Random100; selection banter uses 40 and damage banter uses 15, so
    /// selection triggers it more often.
    /// </summary>
    private const float CHARACTER_SELECTER_BANTER_CHANCE = 40f;
    private const float CHARACTER_DAMAGED_BANTER_CHANCE = 15f;

    #endregion

    #region Privates

    private BanterSubController gamerSubController;
    private BanterSubController enemySubController;

    #endregion

    #region Methods

    void Awake()
    {
        // Event subscription waits for battle initialization; the unconditional removal in
        // OnDestroy is harmless if it never happened, because removing an absent delegate does
        // nothing.
        BattleController.RunAfterInitialize(OnBattleInitialized);

        gamerSubController = gameObject.AddComponent<BanterSubController>();
        enemySubController = gameObject.AddComponent<BanterSubController>();
    }

    private void OnBattleInitialized()
    {
        Character.onSelected += OnCharacterSelected;
        Character.onDamaged += OnCharacterDamaged;
    }

    void OnDestroy()
    {
        Character.onSelected -= OnCharacterSelected;
        Character.onDamaged -= OnCharacterDamaged;

        if (gamerSubController != null)
        {
            Destroy(gamerSubController);
            gamerSubController = null;
        }

        if (enemySubController != null)
        {
            Destroy(enemySubController);
            enemySubController = null;
        }
    }
    
    public bool ShowBanter(string[] localeKeys, Character character)
    {
        if (localeKeys == null || localeKeys.Length == 0)
        {
            return false;
        }

        // A null or empty array returns false; otherwise one key is picked with
        // CustomExtensions.Random and shown through the single-key overload.
        return ShowBanter(CustomExtensions.Random(localeKeys), character);
    }

    public bool ShowBanter(string localeKey, Character character)
    {
        if (character == null)
        {
            return false;
        }
        // isGamer picks the side, so each side's banter goes through its own sub controller.
        BanterSubController subController = character.isGamer ? gamerSubController : enemySubController;

        if (subController == null)
        {
            return false;
        }

        subController.ShowBanter(localeKey, new CharacterBanterPosition(character));
        return true;
    }

    private void OnCharacterDamaged(Character character, ChangeHealthInfo info)
    {
        if (character == null)
        {
            return;
        }

        // Only negative deltas, meaning health lost, can trigger banter; heals and zero changes
        // return early before the random roll.
        if (info.delta >= 0)
        {
            return;
        }

        if (!Randomx.Random100(CHARACTER_DAMAGED_BANTER_CHANCE))
        {
            return;
        }

        BanterSubController subController = character.isGamer ? gamerSubController : enemySubController;

        if (subController == null)
        {
            return;
        }

        subController.OnCharacterDamaged(character);
    }

    private void OnCharacterSelected(Character character)
    {
        if (character == null)
        {
            return;
        }

        if (!Randomx.Random100(CHARACTER_SELECTER_BANTER_CHANCE))
        {
            return;
        }

        BanterSubController subController = character.isGamer ? gamerSubController : enemySubController;

        if (subController == null)
        {
            return;
        }

        subController.OnCharacterSelected(character);
    }

    #endregion
}
