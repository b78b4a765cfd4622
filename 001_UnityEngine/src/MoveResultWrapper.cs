/// <summary>
/// Boolean result paired with a save mask, which defaults to NONE when constructed empty.
/// </summary>
public class MoveResultWrapper : AbstractWrapper<bool> {
	public ELoadInfoMask saveMask;
    
	public MoveResultWrapper() {
		saveMask = ELoadInfoMask.NONE;
	}
	
	public MoveResultWrapper(bool value, ELoadInfoMask saveMask) : base(value) {
		this.saveMask = saveMask;
	}
}
