/*
 * Plays the configured sound through the global sound controller and completes in the same frame,
 * so following tasks do not wait for playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundActionTask : AbstractActionTask
{
    public int soundId { get; private set; }


    public SoundActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        soundId = element.sound_soundId;
    }


    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        GlobalSoundController.PlaySound(soundId);
        yield break;
    }
}
