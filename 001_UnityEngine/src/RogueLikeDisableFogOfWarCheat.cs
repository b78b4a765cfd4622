/*
 * Toggles the fog-of-war override flag in RogueLikeController; the label always names the action
 * the next run will perform, and nothing is drawn here.
 */
using UnityEngine;

public class RogueLikeDisableFogOfWarCheat : ICheat
{
	public RogueLikeDisableFogOfWarCheat()
	{
	}

	public string name
	{
		get
		{
			return RogueLikeController.CheatDisableFogOfWar ? "Enable Fog of War" : "Disable For of War";
		}
	}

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

    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
	{
        // Each run flips the flag, so running twice restores the original state.
        RogueLikeController.CheatDisableFogOfWar = !RogueLikeController.CheatDisableFogOfWar;
    }
}
