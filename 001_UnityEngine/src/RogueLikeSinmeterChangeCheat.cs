/*
 * Changes the current location's sinmeter by a fixed amount set at construction and saves what
 * changed for that location. The amount is appended to the label, so a name of "Sin" with a change
 * of 5 shows "Sin (5)".
 */
using UnityEngine;

public class RogueLikeSinmeterChangeCheat: ICheat
{
    public RogueLikeSinmeterChangeCheat(string name, int change)
    {
        this.name = name + " (" + change + ")";
        this.change = change;
    }

    public string name { get; private set; }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.ROGUE_LIKE_LOCATION;
        }
    }

    public bool isCustomDraw
    {
        get
        {
            return false;
        }
    }

    public int change { get; private set; }

    private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeSinmeterChangeCheat>();

    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        var locationInfo = GamerController.gamer.GetCurrentLocation();
        // Without a current location there is nothing to change, so an error is logged and nothing
        // is saved.
        if (locationInfo == null)
        {
            logger.Error("Run: locationInfo is null");
            return;
        }
        ELoadInfoMask mask;
        bool res = locationInfo.ChangeSinmeter(change, out mask);
        // Saves only when ChangeSinmeter reports success, using the mask it filled in.
        if (res)    
        {
            GamerController.gamer.Save(mask, locationInfo.id);
        }
    }
}
