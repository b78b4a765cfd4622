// Shows a VFX and goes on at once.
public class ShowVFXActionTask : AbstractShowVFXActionTask
{
	public ShowVFXActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override float waitTime01
	{
		get { return 0f; }
	}
}
