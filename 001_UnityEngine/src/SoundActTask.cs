/// <summary>
/// Plays the configured sound on every run, whatever the targets, and reports no data changes.
/// </summary>
public class SoundActTask : AbstractActTask
{
    public ActionElement element { get; private set; }

    public SoundActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        this.element = element;
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        GlobalSoundController.PlaySound(element.sound_soundId);
        return 0;
    }
}
