/*
 * Full character definition on top of BaseCharacterEntity: sounds, bestiary flag, type and
 * subtype, battle limits, fitting slots, strengths and weaknesses, action schemes, ability groups
 * and bestiary progress. Nine stat pairs link an int Param property to a GenParam string through
 * LevelBasedProperty, which also names the interpreter type for the pair. Load and Save call the
 * base first, then move the remaining fields in one order that both must share; this class's Load
 * and Save do not include the stat pairs.
 */
using System.IO;
using LevelBased;

[System.Serializable]
public class CharacterEntity : BaseCharacterEntity
{
    public int AmbientSoundId { get; set; }

    public int DamagedSoundId { get; set; }

    public int DeathSoundId { get; set; }

    public bool AllowBestiary { get; set; }

    public ECharacterType Type { get; set; }

    public ECharacterSubType SubType { get; set; }

    public int BattleRuleAmountMax { get; set; }

    public int TurnsToRevive { get; set; }

    public EFittingItemSlot[] FittingSlots { get; set; }

    /// <summary>
    /// Every GenParam string starts as this text, so each stat has a non-null expression from
    /// construction.
    /// </summary>
    private const string GEN_PARAM_DEFAULT_VALUE = "0";

    /// <summary>
    /// The attribute refers to the sibling string property by its exact name, so renaming a
    /// GenParam property without updating this text breaks the link. The same holds for the eight
    /// pairs below.
    /// </summary>
    [LevelBasedProperty(GenProperty = "GenParamHP", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamHP { get; set; }

    // hp
    public string GenParamHP { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamRage", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamRage { get; set; }

    // rage
    public string GenParamRage { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamPower", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamPower { get; set; }

    // power
    public string GenParamPower { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamSpeed", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamSpeed { get; set; }

    // speed
    public string GenParamSpeed { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamEvasion", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamEvasion { get; set; }

    // evasion
    public string GenParamEvasion { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamArmor", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamArmor { get; set; }

    // armor
    public string GenParamArmor { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamCriticalChance", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamCriticalChance { get; set; }

    // criticalChance
    public string GenParamCriticalChance { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamBlockChance", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamBlockChance { get; set; }

    // blockChance
    public string GenParamBlockChance { get; set; }

    [LevelBasedProperty(GenProperty = "GenParamBlockPercent", InterpreterType = typeof(JurassicLevelBasedInterpreter))]
    public int ParamBlockPercent { get; set; }

    // blockPercent
    public string GenParamBlockPercent { get; set; }

    /// <summary>
    /// Strengths and weaknesses share the WeaknessElement type and are written as two separate
    /// arrays, strengths first.
    /// </summary>
    public WeaknessElement[] StrengthsElements { get; set; }

    public WeaknessElement[] WeaknessElements { get; set; }

    public int RogueLikeAbilityId { get; set; }


    // battle action schemes
    public int[] ActionSchemeIds { get; set; }

    // battle ability groups
    public AbilityGroupElement[] AbilityGroupElements { get; set; }

    public BestiaryParam[] BestiaryParams { get; set; }

    /// <summary>
    /// The inherited Level starts at 5 and BattleRuleAmountMax at 3; the other numbers start at
    /// zero, and the arrays stay null until loaded or set.
    /// </summary>
    public CharacterEntity()
    {
        Level = 5;

        BattleRuleAmountMax = 3;

        // params
        GenParamHP = GEN_PARAM_DEFAULT_VALUE;
        GenParamRage = GEN_PARAM_DEFAULT_VALUE;
        GenParamPower = GEN_PARAM_DEFAULT_VALUE;
        GenParamSpeed = GEN_PARAM_DEFAULT_VALUE;
        GenParamEvasion = GEN_PARAM_DEFAULT_VALUE;
        GenParamArmor = GEN_PARAM_DEFAULT_VALUE;
        GenParamCriticalChance = GEN_PARAM_DEFAULT_VALUE;
        GenParamBlockChance = GEN_PARAM_DEFAULT_VALUE;
        GenParamBlockPercent = GEN_PARAM_DEFAULT_VALUE;
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        AmbientSoundId = reader.ReadInt32();
        DamagedSoundId = reader.ReadInt32();
        DeathSoundId = reader.ReadInt32();

        AllowBestiary = reader.ReadBoolean();

        // Type and SubType take one byte each, so their enum values must stay within 0 to 255 to
        // round-trip.
        Type = (ECharacterType) reader.ReadByte();
        SubType = (ECharacterSubType) reader.ReadByte();

        BattleRuleAmountMax = reader.ReadInt32();
        TurnsToRevive = reader.ReadInt32();

        FittingSlots = reader.ReadArray<EFittingItemSlot>();

        StrengthsElements = reader.ReadArray<WeaknessElement>();

        WeaknessElements = reader.ReadArray<WeaknessElement>();
        RogueLikeAbilityId = reader.ReadInt32();
        ActionSchemeIds = reader.ReadArray<int>();
        // Ability groups nest their own ability and research-item arrays, so this one call reads a
        // tree of records in the order AbilityGroupElement.Load defines.
        AbilityGroupElements = reader.ReadArray<AbilityGroupElement>();
        BestiaryParams = reader.ReadArray<BestiaryParam>();
    }

    /// <summary>
    /// Must stay in step with Load field for field; adding a field to only one of them shifts every
    /// later read.
    /// </summary>
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(AmbientSoundId);
        writer.Write(DamagedSoundId);
        writer.Write(DeathSoundId);

        writer.Write(AllowBestiary);

        writer.Write((byte) Type);
        writer.Write((byte) SubType);

        writer.Write(BattleRuleAmountMax);
        writer.Write(TurnsToRevive);

        writer.Write(FittingSlots);

        writer.Write(StrengthsElements);

        writer.Write(WeaknessElements);
        writer.Write(RogueLikeAbilityId);
        writer.Write(ActionSchemeIds);
        writer.Write(AbilityGroupElements);
        writer.Write(BestiaryParams);
    }
}
