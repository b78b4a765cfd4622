/*
 * Decides which control drives the battle: GamerControl for the left team and AIControl for the
 * right. The choice is made on each team change reported by BattleController.Team, and the current
 * control gets OnUpdate every frame. A showcase mode, read from PlayerPrefs, hands the left team
 * to a second AIControl after a period without left mouse clicks. The next click returns the left
 * team to the player. Every switch deactivates the old control, activates the new one and raises
 * onControlChanged.
 */
using System;
using UnityEngine;

public class BattleControlController : MonoBehaviour
{
    #region Static

    private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleControlController>();
    
    #endregion

    #region Fields

    private GamerControl gamerControl;
    private AIControl aiControl;

    private bool isShowcaseModeEnabled;
    private AIControl showcaseModeControl;
    /// <summary>
    /// Time.time after which showcase may take over; set at battle init and pushed forward on each
    /// left click. Example: with a waiting time of 30, a click at t=100 allows a takeover only
    /// after t=130.
    /// </summary>
    private float showcaseModeActivateTime;
    private float showcaseModeWaitingTime;

    #endregion

    #region Constants

    private const string PP_SHOWCASE_MODE_ENABLED = "SNSLYRS_SHOWCASE_MODE_ENABLED";
    private const string PP_SHOWCASE_MODE_WAITING_TIME = "SNSLYRS_SHOWCASE_MODE_WAITING_TIME";

    #endregion

    #region Events

    public Action<IControl> onControlChanged;

    #endregion

    #region Properties

    public IControl current { get; private set; }

    private bool isShowcaseModeAvailable
    {
        // Strictly greater, so a takeover happens on the first frame after the deadline.
        get { return Time.time > showcaseModeActivateTime; }
    }

    public bool isGamerControl
    {
        get { return current != null && current.controlType == EControlType.GAMER; }
    }

    #endregion

    #region Methods

    void Awake()
    {
        BattleController.RunAfterInitialize(OnBattleInitialized);
    }

    private void OnBattleInitialized()
    {
        gamerControl = new GamerControl(BattleController.Team.GetTeamByType(ETeamType.TEAM_LEFT));
        aiControl = new AIControl(BattleController.Team.GetTeamByType(ETeamType.TEAM_RIGHT));

        isShowcaseModeEnabled = PlayerPrefsUtils.GetBool(PP_SHOWCASE_MODE_ENABLED);
        showcaseModeControl = new AIControl(BattleController.Team.GetTeamByType(ETeamType.TEAM_LEFT));
        showcaseModeWaitingTime = PlayerPrefsUtils.GetFloat(PP_SHOWCASE_MODE_WAITING_TIME);
        // The idle countdown starts when the battle initializes, not at the player's first turn.
        showcaseModeActivateTime = Time.time + showcaseModeWaitingTime;
        logger.Debug("Showcase Mode: enabled=" + isShowcaseModeEnabled + ", waitingTime=" + showcaseModeWaitingTime);

        BattleController.Team.onTeamChanged += OnTeamChanged;        
    }

    void OnDestroy()
    {
        BattleController.Team.onTeamChanged -= OnTeamChanged;
    }
    
    void Update()
    {
        if (current != null)
        {
            current.OnUpdate();
        }

        if (isShowcaseModeEnabled)
        {
            // A click both restarts the countdown and, if showcase is driving, gives control back
            // to the player in the same frame.
            if (UniversalInput.GetKeyDown("Mouse_Left_Button"))
            {
                showcaseModeActivateTime = Time.time + showcaseModeWaitingTime;
                if (current == showcaseModeControl)
                {
                    showcaseModeControl.Deactivate();
                    gamerControl.Activate();
                    current = gamerControl;
                    if (onControlChanged != null)
                    {
                        onControlChanged(current);
                    }
                }
            }
            // Takeover only replaces gamerControl, so it never happens during the right team's AI
            // turn; because the click was handled above, a click in this frame blocks an immediate
            // takeover.
            if (current == gamerControl && isShowcaseModeAvailable)
            {
                gamerControl.Deactivate();
                showcaseModeControl.Activate();
                current = showcaseModeControl;
                if (onControlChanged != null)
                {
                    onControlChanged(current);
                }
            }
        }
    }

    private void OnTeamChanged(Team team)
    {
        if (team != null)
        {
            // The previous control is deactivated before any new one is activated; on the first
            // team change current is still null.
            if (current != null)
            {
                current.Deactivate();
            }

            if (team.teamType == ETeamType.TEAM_LEFT)
            {
                current = gamerControl;
                current.Activate();
                if (onControlChanged != null)
                {
                    onControlChanged(current);
                }
            }
            else
            if (team.teamType == ETeamType.TEAM_RIGHT)
            {
                current = aiControl;
                current.Activate();
                if (onControlChanged != null)
                {
                    onControlChanged(current);
                }
            }
        }
    }

    #endregion
}
