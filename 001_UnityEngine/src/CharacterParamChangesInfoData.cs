/// <summary>
/// Change data holding which character parameter changed and by how much; valid is always true.
/// </summary>
public class CharacterParamChangesInfoData : IChangesInfoData
{
    public ECharacterParam param;

    public float delta;

    public CharacterParamChangesInfoData(ECharacterParam param, float delta)
    {
        this.param = param;
        this.delta = delta;
    }

    public bool valid => true;
}
