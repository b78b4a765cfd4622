using System.IO;
using System.Runtime.Serialization;

/// <summary> класс хранит информацию об эффекте пассивки </summary>
public class PassiveEffectElement : AbstractLoadInfo
{
    [IgnoreDataMember]
    public override int actualVersion { get { return 1; } }

    /// <summary> эффект пассивки - что должно случиться </summary>
    public EPassiveEffectType effectType { get; set; }
    
    /// <summary> последовательность активации пассивки - до или после атаки </summary>
    public EPassiveEffectSequence effectSequence { get; set; }
    
    /// <summary> чью атаку данная пассивка будет "слушать" </summary>
    public EPassiveEffectPermissions effectPermissions { get; set; }
    
    /// <summary> по кому данная пассивка будет нанесена - нужно для эффектов, которые сработают во время атаки. NONE если требуется определить автоматически </summary>
    public EPassiveEffectTargets effectTargets { get; set; }
    
    /// <summary> пассивка с непрерывным эффектом - баффы дебаффы, полезно спользовать когда эффект длиться несколько ходов</summary>
    public bool effectContinious { get; set; }
    
    /// <summary> пассивка с эффектом, который может рандомно сработать с определенным шансом </summary>
    public bool effectRandom { get; set; }
    
    /// <summary> шанс сработки эффекта, используется в случае если effectRandom = true </summary>
    public float effectRandomChance { get; set; }

    /// <summary> тип параметра, который нужно поменять в случае если effectTypes включает в себя EPassiveEffectType.CHANGE_CHARACTER_PARAM</summary>
    public ECharacterParam changeParam_param { get; set; }

    /// <summary> на какое значение нужно поменять в случае если effectTypes включает в себя EPassiveEffectType.CHANGE_CHARACTER_PARAM</summary>
    public int changeParam_value { get; set; }

    /// <summary> введено для баффа который постепенно хилит </summary>
    public int changeHp_value { get; set; }
    public CounterValueElement[] changeHp_addValues { get; set; }
    
    /// <summary> введено для баффа который постепенно дает ярость </summary>
    public int changeRage_value { get; set; }
    public CounterValueElement[] changeRage_addValues { get; set; }
    
    /// <summary> какая способность сработает в случае если эффекта = EPassiveEffectType.BONUS_ACTION</summary>
    public int repeatAbility_id { get; set; }
    
    /// <summary> вероятность выполнения способности в случае если эффекта = EPassiveEffectType.BONUS_ACTION </summary>
    public bool repeatAbility_random { get; set; }
    public float repeatAbility_randomChance { get; set; }

    /// <summary> сколько урона персонаж получит каждый ход в случае если эффектом был EPassiveEffectType.CONTINUOUS_DAMAGE </summary>
    public int continuousDamage_damagePerTurn { get; set; }

    public int runActionScheme_executeAfterTurns { get; set; }
    
    public ActionElement[] runActionScheme_elements { get; set; }
    
    public RequirementElement alwaysCriticalDamage_requirement { get; set; }
    
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        var json = reader.ReadString();
        var element = json.FromJson<PassiveEffectElement>();
        Utils.CopyFields(element, this);
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        var json = this.ToJson();
        writer.Write(json);
    }
}
