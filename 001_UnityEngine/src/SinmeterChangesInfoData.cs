/// <summary>
/// Change data for a sinmeter delta; a zero delta is invalid and is dropped from the queue.
/// </summary>
public class SinmeterChangesInfoData : IChangesInfoData
{
    public int delta;

    public SinmeterChangesInfoData(int delta)
    {
        this.delta = delta;
    }

    public bool valid => delta != 0;
}
