/*
 * Draws a foldable debug cheat panel at the right edge of the screen with the legacy
 * immediate-mode GUI, and runs a cheat when its button is pressed. Awake stores the component as
 * the static instance, keeps it across scene loads and registers OnLegacyGUI with
 * GlobalLegacyGUIController. OnDestroy removes that callback again. Load must be called once an
 * instance exists, because the cheat list starts empty and drawing only walks that list. The draw
 * pass records whether the pointer is over the panel and whether a panel button was pressed. The
 * static IsMouseOver and IsClicked properties expose these so other input code can tell when input
 * was meant for the panel.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

public class GlobalCheatsController : MonoBehaviour
{
    /// <summary>
    /// Height of the panel while folded, and also the side length of the square fold toggle in its
    /// top-right corner.
    /// </summary>
    private const float FOLDED_HEIGHT = 20.0f;
    /// <summary>
    /// Set by Awake, and a later Awake overwrites it; each static accessor falls back to false or a
    /// no-op while it is null.
    /// </summary>
    private static GlobalCheatsController instance = null;

    #region Default size
    /// <summary>
    /// Sizes are defined against 1920x1080 and scaled per axis: the width factor is 200/1920, so a
    /// 1280-wide screen gives a panel about 133.3 px wide; the height factor is 20/1080, so a
    /// 720-tall screen gives buttons about 13.3 px high.
    /// </summary>
    private static readonly ScreenSize REFERENCED_SCREEN_SIZE = new ScreenSize(1920, 1080);
    private static readonly float DEFAULT_RECT_WIDTH_PER_PIXEL = 200.0f / GlobalCheatsController.REFERENCED_SCREEN_SIZE.width;
    private static readonly float DEFAULT_BUTTON_HEIGHT_PER_PIXEL = 20.0f / GlobalCheatsController.REFERENCED_SCREEN_SIZE.height;
    #endregion

    #region Public properties
    /// <summary>
    /// Reads return false and writes are dropped while no instance exists; hiding the panel also
    /// makes the draw pass clear the click and hover flags.
    /// </summary>
    public static bool IsVisible { get { return instance != null ? instance.isVisible : false; } set { if(instance != null) { instance.isVisible = value; } } }
    /// <summary>
    /// True from the draw pass where a panel button was pressed until the next LateUpdate clears
    /// it.
    /// </summary>
    public static bool IsClicked { get { return instance != null ? instance.isClicked : false; } }
    public static bool IsMouseOver { get { return instance != null ? instance.isMouseOver : false; } }
    #endregion

    #region Private properties
    /// <summary>
    /// Filled by LoadInternal; insertion order is the top-to-bottom order of the buttons.
    /// </summary>
    private readonly List<ICheat> cheats = new List<ICheat>();
    private bool isFolded = true;
    private bool isVisible = true;
    private bool isClicked = false;
    private bool isMouseOver = false;
    /// <summary>
    /// rectWidth and buttonHeight are cached and recomputed only when the screen size differs from
    /// lastScreenSize.
    /// </summary>
    private float rectWidth = 0.0f;
    private float buttonHeight = 0.0f;
    private ScreenSize lastScreenSize = ScreenSize.invalid;
    #endregion

    #region Mono events
    private void Awake()
    {
        GlobalCheatsController.instance = this;

        // Keeps the panel, and the GUI callback registered next, alive across scene loads.
        GameObject.DontDestroyOnLoad(this);

        GlobalLegacyGUIController.Register(this.OnLegacyGUI);
    }

    private void OnDestroy()
    {
        // Unregisters so the legacy GUI controller stops calling into a destroyed component.
        GlobalLegacyGUIController.Unregister(this.OnLegacyGUI);
    }

    private void LateUpdate()
    {
        // Clears the click flag once per frame, so IsClicked only reports a press from the latest
        // draw pass.
        this.isClicked = false;
    }
    #endregion

    #region Public functions
    public static void Load()
    {
        // Without an awake instance, Load does nothing and the panel stays empty.
        if(GlobalCheatsController.instance == null) { return; }

        GlobalCheatsController.instance.LoadInternal();
    }
    #endregion

    #region Private functions
    private void LoadInternal()
    {
        // Clearing first lets Load be called again without adding duplicate buttons.
        this.cheats.Clear();

        {
            GlobalBestiaryCheat cheat = new GlobalBestiaryCheat() as GlobalBestiaryCheat;
            {
                this.cheats.Add(cheat);
            }

            GlobalOpenLocationsCheat cheat1 = new GlobalOpenLocationsCheat() as GlobalOpenLocationsCheat;
            {
                this.cheats.Add(cheat1);
            }

            GlobalAddCharacterCheat cheat2 = new GlobalAddCharacterCheat() as GlobalAddCharacterCheat;
            {
                this.cheats.Add(cheat2);
            }

            MenuCustomBattleCheat cheat3 = new MenuCustomBattleCheat() as MenuCustomBattleCheat;
            {
                this.cheats.Add(cheat3);
            }

            BattleAddRageCheat cheat4 = new BattleAddRageCheat(5) as BattleAddRageCheat;
            {
                this.cheats.Add(cheat4);
            }

            // The same cheat type is added twice, with arguments 10 and -5, which gives two
            // separate buttons.
            BattleChangeHealthCheat cheat5 = new BattleChangeHealthCheat(10) as BattleChangeHealthCheat;
            {
                this.cheats.Add(cheat5);
            }

            BattleChangeHealthCheat cheat6 = new BattleChangeHealthCheat(-5) as BattleChangeHealthCheat;
            {
                this.cheats.Add(cheat6);
            }

            BattleSuicideCheat cheat7 = new BattleSuicideCheat() as BattleSuicideCheat;
            {
                this.cheats.Add(cheat7);
            }

            // The lambda gives a per-character amount: int.MaxValue for the kill entries, and
            // curHealth - 1 for the "to 1 hp" entries. For example, a character with curHealth 30
            // yields 29.
            BattleDamageTeamCheat cheat8 = new BattleDamageTeamCheat("Kill gamer team", ETeamType.GAMER, character => int.MaxValue) as BattleDamageTeamCheat;
            {
                this.cheats.Add(cheat8);
            }

            BattleDamageTeamCheat cheat9 = new BattleDamageTeamCheat("Kill enemy team", ETeamType.ENEMY, character => int.MaxValue) as BattleDamageTeamCheat;
            {
                this.cheats.Add(cheat9);
            }

            BattleDamageTeamCheat cheat10 = new BattleDamageTeamCheat("Damage gamer team to 1 hp", ETeamType.GAMER, character => character.curHealth - 1) as BattleDamageTeamCheat;
            {
                this.cheats.Add(cheat10);
            }

            BattleDamageTeamCheat cheat11 = new BattleDamageTeamCheat("Damage enemy team to 1 hp", ETeamType.ENEMY, character => character.curHealth - 1) as BattleDamageTeamCheat;
            {
                this.cheats.Add(cheat11);
            }

            RogueLikeEnableCameraControlByMouseCheat cheat12 = new RogueLikeEnableCameraControlByMouseCheat() as RogueLikeEnableCameraControlByMouseCheat;
            {
                this.cheats.Add(cheat12);
            }

            RogueLikeDisableFogOfWarCheat cheat13 = new RogueLikeDisableFogOfWarCheat() as RogueLikeDisableFogOfWarCheat;
            {
                this.cheats.Add(cheat13);
            }

            RogueLikeAddEventCheat cheat14 = new RogueLikeAddEventCheat() as RogueLikeAddEventCheat;
            {
                this.cheats.Add(cheat14);
            }

            RogueLikeKillTeamCheat cheat15 = new RogueLikeKillTeamCheat() as RogueLikeKillTeamCheat;
            {
                this.cheats.Add(cheat15);
            }

            // The Int32 arrays choose character indices; the "(All)" entries pass all three, 0 to
            // 2, and the others pass a single index.
            RogueLikeHealCharacterCheat cheat16 = new RogueLikeHealCharacterCheat("Heal (All)", 10, new Int32[] { 0, 1, 2 } ) as RogueLikeHealCharacterCheat;
            {
                this.cheats.Add(cheat16);
            }

            RogueLikeHealCharacterCheat cheat17 = new RogueLikeHealCharacterCheat("Heal First", 10, new Int32[] { 0 }) as RogueLikeHealCharacterCheat;
            {
                this.cheats.Add(cheat17);
            }

            RogueLikeHealCharacterCheat cheat18 = new RogueLikeHealCharacterCheat("Heal Second", 10, new Int32[] { 1 }) as RogueLikeHealCharacterCheat;
            {
                this.cheats.Add(cheat18);
            }

            RogueLikeHealCharacterCheat cheat19 = new RogueLikeHealCharacterCheat("Heal Third", 10, new Int32[] { 2 }) as RogueLikeHealCharacterCheat;
            {
                this.cheats.Add(cheat19);
            }

            RogueLikeDamageCharacterCheat cheat20 = new RogueLikeDamageCharacterCheat("Damage (All)", 15, new Int32[] { 0, 1, 2 }) as RogueLikeDamageCharacterCheat;
            {
                this.cheats.Add(cheat20);
            }

            RogueLikeDamageCharacterCheat cheat21 = new RogueLikeDamageCharacterCheat("Damage First", 15, new Int32[] { 0 }) as RogueLikeDamageCharacterCheat;
            {
                this.cheats.Add(cheat21);
            }

            RogueLikeDamageCharacterCheat cheat22 = new RogueLikeDamageCharacterCheat("Damage Second", 15, new Int32[] { 1 }) as RogueLikeDamageCharacterCheat;
            {
                this.cheats.Add(cheat22);
            }

            RogueLikeDamageCharacterCheat cheat23 = new RogueLikeDamageCharacterCheat("Damage Third", 15, new Int32[] { 2 }) as RogueLikeDamageCharacterCheat;
            {
                this.cheats.Add(cheat23);
            }

            // Two entries share the label "Sinmeter" and differ only in the sign of the amount, +5
            // and -5.
            RogueLikeSinmeterChangeCheat cheat24 = new RogueLikeSinmeterChangeCheat("Sinmeter", 5) as RogueLikeSinmeterChangeCheat;
            {
                this.cheats.Add(cheat24);
            }

            RogueLikeSinmeterChangeCheat cheat25 = new RogueLikeSinmeterChangeCheat("Sinmeter", -5) as RogueLikeSinmeterChangeCheat;
            {
                this.cheats.Add(cheat25);
            }

            RogueLikeResetAbilityCooldownsCheat cheat26 = new RogueLikeResetAbilityCooldownsCheat() as RogueLikeResetAbilityCooldownsCheat;
            {
                this.cheats.Add(cheat26);
            }

            RogueLikeKillBossCheat cheat27 = new RogueLikeKillBossCheat() as RogueLikeKillBossCheat;
            {
                this.cheats.Add(cheat27);
            }

            RogueLikeOpenActMapCheat cheat28 = new RogueLikeOpenActMapCheat() as RogueLikeOpenActMapCheat;
            {
                this.cheats.Add(cheat28);
            }

            RogueLikeAddItemInCheat cheat29 = new RogueLikeAddItemInCheat(EInventoryLocation.CARGO) as RogueLikeAddItemInCheat;
            {
                this.cheats.Add(cheat29);
            }
        }
    }

    private void OnLegacyGUI()
    {
        // Each early exit clears both flags, so nothing reports a click or hover on a panel that
        // is not drawn this pass.
        if(Defines.isDebug == false)
        {
            this.isClicked = false;
            this.isMouseOver = false;

            return;
        }

        if(this.isVisible == false)
        {
            this.isClicked = false;
            this.isMouseOver = false;

            return;
        }

        if(GamerController.gamer == null)
        {
            this.isClicked = false;
            this.isMouseOver = false;

            return;
        }

        {
            // The scaled sizes are recomputed only when the screen size changes, and
            // lastScreenSize then records the new size.
            ScreenSize screenSize = new ScreenSize(Screen.width, Screen.height);
            if(this.lastScreenSize != screenSize)
            {
                this.rectWidth = screenSize.width * GlobalCheatsController.DEFAULT_RECT_WIDTH_PER_PIXEL;
                this.buttonHeight = screenSize.height * GlobalCheatsController.DEFAULT_BUTTON_HEIGHT_PER_PIXEL;
                this.lastScreenSize = screenSize;
            }
        }

        // The panel hugs the right edge from the top. Its height is FOLDED_HEIGHT while folded and
        // the full screen height while open.
        Rect rect = new Rect(Screen.width - this.rectWidth, 0, this.rectWidth, this.isFolded ? GlobalCheatsController.FOLDED_HEIGHT : Screen.height);
        GUI.Box(rect, "Cheats");
        this.isMouseOver = rect.Contains(UniversalInput.mousePosition);

        {
            // The toggle is a FOLDED_HEIGHT square in the box's top-right corner; pressing it
            // flips the folded state and counts as a panel click.
            Rect foldedRect = new Rect(rect.x + rect.width - GlobalCheatsController.FOLDED_HEIGHT, rect.y, GlobalCheatsController.FOLDED_HEIGHT, GlobalCheatsController.FOLDED_HEIGHT);
            if(GUI.Button(foldedRect, this.isFolded == false ? "^" : "v"))
            {
                this.isFolded = !this.isFolded;
                this.isClicked = true;
            }
        }

        if(this.isFolded == false)
        {
            // The first button starts one buttonHeight below the top, which leaves the title row
            // of the box free; the rect then moves down after each shown cheat.
            Rect buttonRect = new Rect(rect.x, rect.y + this.buttonHeight, rect.width, this.buttonHeight);
            for(Int32 i = 0; i < this.cheats.Count; ++i)
            {
                ICheat cheat = this.cheats[i];
                // Unavailable cheats are skipped without moving buttonRect, so the list has no
                // gaps.
                if(GlobalCheatsController.IsCheatAvailable(cheat) == true)
                {
                    // During a battle, the buttons are greyed out unless the gamer has control.
                    // Run receives the current team's selected character, or null when there is no
                    // current team.
                    if(BattleController.isInitialized == true)
                    {
                        // The previous GUI.enabled is saved and restored afterwards, so GUI code
                        // drawn later is not left disabled.
                        Boolean enabled = GUI.enabled;
                        GUI.enabled = BattleController.Control.isGamerControl;
                        {
                            Character character = BattleController.Team.current != null ? BattleController.Team.current.selected : null;

                            // A custom-draw cheat draws its own controls in buttonRect, returns
                            // true when it should run, and reports through itemOffset how far down
                            // the next entry starts.
                            if(cheat.isCustomDraw == true)
                            {
                                Single itemOffset;
                                if(cheat.OnDraw(buttonRect, out itemOffset) == true)
                                {
                                    cheat.Run(character);
                                    this.isClicked = true;
                                }

                                buttonRect.y += itemOffset;
                            }
                            else
                            {
                                if(GUI.Button(buttonRect, cheat.name) == true)
                                {
                                    cheat.Run(character);
                                    this.isClicked = true;
                                }

                                buttonRect.y += this.buttonHeight;
                            }
                        }
                        GUI.enabled = enabled;
                    }
                    else
                    {
                        // Outside a battle the same drawing runs without the enabled gate, and Run
                        // always gets null.
                        if(cheat.isCustomDraw == true)
                        {
                            Single itemOffset;
                            if(cheat.OnDraw(buttonRect, out itemOffset) == true)
                            {
                                cheat.Run(null);
                                this.isClicked = true;
                            }

                            buttonRect.y += itemOffset;
                        }
                        else
                        {
                            if(GUI.Button(buttonRect, cheat.name) == true)
                            {
                                cheat.Run(null);
                                this.isClicked = true;
                            }

                            buttonRect.y += this.buttonHeight;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A cheat is shown only while the current global state is ACTIVE and that state's id is set in
    /// the cheat's typesMask; any other state hides it.
    /// </summary>
    private static Boolean IsCheatAvailable(ICheat cheat)
    {
        IGlobalState globalState = GlobalSequenceController.GetCurrentState();
        if(globalState.activeType == EGlobalStateActivateType.ACTIVE && cheat.typesMask.Has(globalState.id) == true)
        {
            return true;
        }

        return false;
    }
    #endregion
}
