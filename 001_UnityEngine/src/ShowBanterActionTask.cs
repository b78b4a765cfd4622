/*
 * Shows the configured banter phrases for the owner through the battle banter controller and
 * completes in the same frame.
 */
using System.Collections.Generic;

public class ShowBanterActionTask : AbstractActionTask
{
    public string[] phraseLocaleKeys { get; private set; }


    public ShowBanterActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        phraseLocaleKeys = element.showBanter_phraseLocaleKeys;
    }


    public override System.Collections.IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        BattleController.Banter.ShowBanter(phraseLocaleKeys, owner);
        yield break;
    }
}
