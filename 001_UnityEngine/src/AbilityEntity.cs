using System.IO;

public class AbilityEntity : ActionSchemeEntity
{
    public AbilityEntity()
    {
        IconName = string.Empty;
        AbilityNameLocaleKey = string.Empty;
        AbilityDescriptionLocaleKey = string.Empty;
    }

    public string IconName { get; set; }                 // название иконки способности
    public string AbilityNameLocaleKey { get; set; }
    public string AbilityDescriptionLocaleKey { get; set; }
    public int RageCost { get; set; }                               // стоимость способности
    public bool IsSuperAbility { get; set; }                        // данная способность является суперабилкой, при условии что удовлетворены определенные условия  
    public EAbilityTargetType TargetType { get; set; }              // является ли данная способность способностью на таргетирование

    public int TargetPermissionsMask { get; set; }                      // в случае если способность наносит урон/хилит/наносит эффект или выполняет любое другое действие - это значение определяет на кого 

    public PassiveEffectElement[] PassiveEffects { get; set; }

    /// <summary> является ли пассивка типа баффа - когда выводим игроку информацию о действии пассивки </summary>
    public bool PassiveLikeBuff { get; set; }
    
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        IconName = reader.ReadString();
        AbilityNameLocaleKey = reader.ReadString();
        AbilityDescriptionLocaleKey = reader.ReadString();
        RageCost = reader.ReadInt32();
        IsSuperAbility = reader.ReadBoolean();
        TargetType = (EAbilityTargetType)reader.ReadByte();
        TargetPermissionsMask = reader.ReadInt32();
        PassiveEffects = reader.ReadArray<PassiveEffectElement>();
        PassiveLikeBuff = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(IconName);
        writer.Write(AbilityNameLocaleKey);
        writer.Write(AbilityDescriptionLocaleKey);
        writer.Write(RageCost);
        writer.Write(IsSuperAbility);
        writer.Write((byte)TargetType);
        writer.Write(TargetPermissionsMask);
        writer.Write(PassiveEffects);
        writer.Write(PassiveLikeBuff);
    }
}
