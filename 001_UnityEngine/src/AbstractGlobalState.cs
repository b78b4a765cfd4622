/*
 * Runs the game's global states. Each state tracks one activation phase, and on every phase change
 * it fires three things in order: a persistent Action property for that phase, a one-shot callback
 * queue for that phase, and the abstract hook that subclasses implement. Activate and Deactivate
 * only enter the ACTIVATING and DEACTIVATING phases. Reaching ACTIVE or DEACTIVE takes a later
 * ChangeActiveType call, and that method is protected, so only the state itself can make the move.
 * RunOnce lets outside code wait for a phase, and its queue runs at once if the state is already
 * in that phase.
 */
using UnityEngine;

public abstract class AbstractGlobalState : IGlobalState
{
    /// <summary>
    /// Created on the first use of the logger property and tagged with the concrete subclass type,
    /// not with this base class.
    /// </summary>
    private Log4Unity _logger;
    /// <summary>
    /// One-shot queues drained by TryRunOnce. RunOnce stores ACTIVE subscribers in
    /// onActivatingCallback and ACTIVATING subscribers in onActivatedCallback, and TryRunOnce reads
    /// them back with the same pairing.
    /// </summary>
    private System.Action onActivatedCallback = null;
    private System.Action onActivatingCallback = null;
    private System.Action onDeactivatedCallback = null;
    private System.Action onDeactivatingCallback = null;

    // ==============================================================================
    // IGlobalState interface
    // ==============================================================================
    public abstract EGlobalStateType id
    {
        get;
    }

    public abstract void OnActivated();

    public abstract void OnActivating(IGlobalStateData stateData);

    public abstract void OnDeactivated();

    public abstract void OnDeactivating();

    // ==============================================================================
    // Abstract implementation
    // ==============================================================================
    protected Log4Unity logger
    {
        get
        {
            if (_logger == null)
            {
                _logger = Log4Unity.GetLogger(GetType());
            }
            return _logger;
        }
    }

    public EGlobalStateActivateType activeType
    {
        get; private set;
    }

    /// <summary>
    /// Persistent handlers: unlike RunOnce callbacks, they stay set and fire on every entry into
    /// their phase.
    /// </summary>
    public System.Action onActivated { get; set; }
    public System.Action onActivating { get; set; }
    public System.Action onDeactivated { get; set; }
    public System.Action onDeactivating { get; set; }

    protected AbstractGlobalState()
    {
        // Because every state starts DEACTIVE, a RunOnce(DEACTIVE, ...) on a state that was never
        // activated fires immediately.
        activeType = EGlobalStateActivateType.DEACTIVE;
    }

    public void Activate(IGlobalStateData stateData)
    {
        ChangeActiveType(EGlobalStateActivateType.ACTIVATING, stateData);
    }

    public void Deactivate()
    {
        ChangeActiveType(EGlobalStateActivateType.DEACTIVATING, null);
    }

    /// <summary>
    /// Adds the callback to the queue for the given phase. It stays queued until the state next
    /// enters that phase, then runs once and is dropped. A phase value that matches no case is
    /// ignored.
    /// </summary>
    public void RunOnce(EGlobalStateActivateType activeType, System.Action callback)
    {
        switch (activeType)
        {
            case EGlobalStateActivateType.DEACTIVE:
                onDeactivatedCallback += callback;
                break;
            case EGlobalStateActivateType.DEACTIVATING:
                onDeactivatingCallback += callback;
                break;
            case EGlobalStateActivateType.ACTIVE:
                onActivatingCallback += callback;
                break;
            case EGlobalStateActivateType.ACTIVATING:
                onActivatedCallback += callback;
                break;
        }

        // If the state has already changed - call after subscribtion
        if (this.activeType == activeType)
        {
            // Runs the whole queue for that phase, not just this callback, and then clears it. For
            // example, RunOnce(DEACTIVE, cb) on a state that is already DEACTIVE calls cb right
            // away.
            TryRunOnce(activeType);
        }
    }

    /// <summary>
    /// Invokes the queue and then sets it to null, so each subscription fires at most once.
    /// </summary>
    private void TryRunOnce(EGlobalStateActivateType activeType)
    {
        switch (activeType)
        {
            case EGlobalStateActivateType.DEACTIVE:
                if (onDeactivatedCallback != null)
                {
                    onDeactivatedCallback();
                    onDeactivatedCallback = null;
                }
                break;
            case EGlobalStateActivateType.DEACTIVATING:
                if (onDeactivatingCallback != null)
                {
                    onDeactivatingCallback();
                    onDeactivatingCallback = null;
                }
                break;
            case EGlobalStateActivateType.ACTIVE:
                if (onActivatingCallback != null)
                {
                    onActivatingCallback();
                    onActivatingCallback = null;
                }
                break;
            case EGlobalStateActivateType.ACTIVATING:
                if (onActivatedCallback != null)
                {
                    onActivatedCallback();
                    onActivatedCallback = null;
                }
                break;
        }
    }

    /// <summary>
    /// activeType is stored first, so handlers that read it or call RunOnce already see the new
    /// phase. Then come the persistent Action, the one-shot queue and the subclass hook. Only the
    /// ACTIVATING hook receives stateData.
    /// </summary>
    protected void ChangeActiveType(EGlobalStateActivateType newActiveType, IGlobalStateData stateData = null)
    {
        logger.Debug("ChangeActiveType: id=" + id + ", activeType=" + newActiveType);
        activeType = newActiveType;
        switch (newActiveType)
        {
            case EGlobalStateActivateType.DEACTIVE:
                if (onDeactivated != null)
                {
                    onDeactivated();
                }
                TryRunOnce(newActiveType);
                OnDeactivated();
                break;
            case EGlobalStateActivateType.DEACTIVATING:
                if (onDeactivating != null)
                {
                    onDeactivating();
                }
                TryRunOnce(newActiveType);
                OnDeactivating();
                break;
            case EGlobalStateActivateType.ACTIVE:
                if (onActivated != null)
                {
                    onActivated();
                }
                TryRunOnce(newActiveType);
                OnActivated();
                break;
            case EGlobalStateActivateType.ACTIVATING:
                if (onActivating != null)
                {
                    onActivating();
                }
                TryRunOnce(newActiveType);
                OnActivating(stateData);
                break;
        }
    }
}
