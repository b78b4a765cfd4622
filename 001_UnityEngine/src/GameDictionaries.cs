/*
 * Loads the game's reference tables from Resources text assets into one registry keyed by entity
 * type name, then derives lookup indexes from that registry for fast queries at runtime.
 * LoadDictionaries must run first: it creates one holder per entity type and registers it in
 * `dictionaries`. BuildDictionaries then reads those holders through GetAllDictionaryObjects and
 * GetEntityById and fills the static index maps, such as characters by base id and level, items by
 * category, location difficulties, room prefab pools and sinmeter ranges. Each Build step clears
 * its own maps before filling them, so a rebuild replaces rather than accumulates. The
 * LoadEntities, LoadHolder and SaveEntities members work on standalone holders that are never
 * registered, reading from or writing to files directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Selects how a dictionary file is read or written. GetPath gives both kinds the same folder and
/// type name, and only JSON appends the "Text" suffix.
/// </summary>
public enum EDictionaryLoadingType : byte
{
    BINARY,
    JSON
}

/// <summary>
/// Хранилище игровых справочников, загружаемых из ресурсов
/// </summary>
public static class GameDictionaries
{
    public const EDictionaryLoadingType LOADING_TYPE = EDictionaryLoadingType.JSON;      //Временно больше не используется, для редактора хардкодим жсон

    /// <summary>
    /// Becomes true only after every InitDictionary call in LoadDictionaries has returned.
    /// BuildDictionaries does not check it, so callers must order the two calls themselves.
    /// </summary>
    public static bool initialized { get; private set; }

    /// <summary>
    /// Registers one holder per entity type, each read from its own JSON asset and built with
    /// generateLevelBased left at its default of true. A second call returns at once. If a load
    /// throws partway, the flag stays false. A retry then reaches the duplicate guard in
    /// InitDictionary for the types already registered, logs an error for each and skips them.
    /// </summary>
    public static void LoadDictionaries()
    {
        if (initialized)
            return;

        // Registration order does not matter for loading, because each holder reads only its own
        // file. It does matter later, when BuildDictionaries resolves ids across these tables.
        InitDictionary<int, SpeakerEntity>();
        InitDictionary<int, RaceEntity>();
        InitDictionary<int, NPCEntity>();
        
        //Characters
        InitDictionary<int, CharacterEntity>();
        InitDictionary<int, CharacterParamEntity>();                    //Parameters
        InitDictionary<int, CharacterWeaknessEntity>();                 //Weaknesses
        InitDictionary<int, RogueLikeAbilityEntity>();                  //Default rogue like mode ability
        InitDictionary<int, ActionSchemeEntity>();
        InitDictionary<int, AbilityEntity>();

        //Passive effects
        InitDictionary<int, PassiveEffectTypeEntity>();                 //Passive effect types
        // This table is keyed by the EPassiveEffectSequence enum, not by int.
        // BuildPassiveEffectPriorities has to query it with that same ID type.
        InitDictionary<EPassiveEffectSequence, PassiveEffectPriorityEntity>();    //Passive effect types priority sequence
        
        //Localization
        InitDictionary<string, LocalizationEntity>();

        // Locations
        InitDictionary<int, ActEntity>();
        InitDictionary<int, LocationEntity>();
        InitDictionary<int, LocationDifficultyEntity>();
        InitDictionary<int, LocationTilesEntity>();
        InitDictionary<int, LocationSettingsEntity>();
        InitDictionary<int, LocationRoomEntity>();
        InitDictionary<int, LocationRoomSchemeEntity>();

        // Interest points
        InitDictionary<int, LocationAltarEntity>();
        InitDictionary<int, LocationFountainEntity>();
        InitDictionary<int, LocationTrapEntity>();
        InitDictionary<int, LocationQuestEntity>();
        InitDictionary<int, LocationShopEntity>();
        InitDictionary<int, LocationRandomEventEntity>();
        InitDictionary<int, NPCQuestEntity>();

        //Greatness (Buff/Debuff)
        InitDictionary<int, GlobalBuffEntity>();
        InitDictionary<int, GlobalBuffModifierTypeEntity>();

        //Items
        InitDictionary<int, ItemEntity>();
        InitDictionary<int, UsableItemEntity>();
        InitDictionary<int, FittingItemEntity>();

        //Crafts and Recipes
        InitDictionary<int, CraftEntity>();
        InitDictionary<int, CraftRecipeItemEntity>();

        InitDictionary<string, BuiltinSettingsEntity>();

        //Sinmeter
        InitDictionary<int, SinmeterRateEntity>();

        //Resources
        InitDictionary<int, TutorialEntity>();
        InitDictionary<int, CinematicEntity>();
        InitDictionary<int, SoundEntity>();
        InitDictionary<int, MusicEntity>();
        InitDictionary<int, VFXEntity>();
        InitDictionary<int, ProjectileEntity>();
        // Set last, so a partly finished load is never reported as initialized.
        initialized = true;
    }
    
    /// <summary>
    /// Runs every index builder in a fixed sequence and logs how long each one took. It reads only
    /// holders that LoadDictionaries has registered. For a missing holder, GetAllDictionaryObjects
    /// logs an error and returns an empty list, so that index stays empty and no exception is
    /// thrown.
    /// </summary>
    public static void BuildDictionaries()
    {
        float time;
        // A single CountdownLatch is started once and read after each step. Each log line reports
        // the value it returns, formatted as a number with two decimals and labelled as seconds.
        CountdownLatch clock = new CountdownLatch();
        clock.Watch();
        
        // Fills the param and weakness maps. GetCharacterParamEntityByParam and the weakness
        // getters return null or defaults until this has run.
        BuildCharacterEntities();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: character entities loaded in " + time.ToString("n2") + "s");

        BuildPassiveEffectTypeEntities();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: passive effect types loaded in " + time.ToString("n2") + "s");

        // Item indexes read only the four item holders, so this step depends on no other builder.
        BuildItems();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: items loaded in " + time.ToString("n2") + "s");
        // Fills the base id and level maps. GetCharacterEntityByBaseIdAndLevel, and everything
        // built on it such as GetCharacterInfoMask, returns null until this has run.
        BuildCharacters();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: characters loaded in " + time.ToString("n2") + "s");

        // BuildCrafts resolves each recipe's CraftId through the registered CraftEntity holder,
        // not through the item indexes built above.
        BuildCrafts();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: crafts loaded in " + time.ToString("n2") + "s");
        
        // Acts are indexed by the locations they list. Each location id is resolved through the
        // LocationEntity holder, and unknown ids are logged and skipped.
        BuildActs();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: acts loaded in " + time.ToString("n2") + "s");
        
        BuildLocationDifficulties();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: location difficulties loaded in " + time.ToString("n2") + "s");
        
        BuildLocationSettings();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: location settings loaded in " + time.ToString("n2") + "s");
        
        BuildLocationRooms();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: location rooms loaded in " + time.ToString("n2") + "s");
        
        BuildLocationRoomSchemes();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: location room schemes loaded in " + time.ToString("n2") + "s");
        
        BuildGlobalBuffModifierTypes();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: global buffs types loaded in " + time.ToString("n2") + "s");

        // Priorities are read through the holder keyed by EPassiveEffectSequence, so the generic
        // arguments here differ from every other builder.
        BuildPassiveEffectPriorities();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: passive effect priorities loaded in " + time.ToString("n2") + "s");
        
        // Must stay after LoadDictionaries. When the SinmeterRateEntity table has no rows, min and
        // max stay null, and the debug log at the end of BuildSinmeterRates dereferences them.
        BuildSinmeterRates();
        clock.Continue(out time);
        logger.Debug("BuildDictionaries: sinmeter rates loaded in " + time.ToString("n2") + "s");
    }

    /// <summary>
    /// Convenience overload that always reads JSON. The enum argument to the overload below
    /// controls the loading type, not the LOADING_TYPE constant.
    /// </summary>
    private static void InitDictionary<ID, ENTITY>(bool generateLevelBased = true) where ENTITY : IDictionaryEntity<ID>
    {
        InitDictionary<ID, ENTITY>(EDictionaryLoadingType.JSON, generateLevelBased);
    }

    /// <summary>
    /// Creates a holder for one entity type, fills it from the binary or the JSON resource, logs
    /// its row count and registers it under the type's computed name. The duplicate check compares
    /// computed names, not Type objects. Two nested types with the same inner name under different
    /// outer classes therefore collide, and the second is rejected with an error.
    /// </summary>
    private static void InitDictionary<ID, ENTITY>(EDictionaryLoadingType type, bool generateLevelBased) where ENTITY : IDictionaryEntity<ID>
    {
        if (!dictionaries.ContainsKey(GetNameByDictionaryType(TypeOf<ENTITY>.Raw)))
        {
            GameDictionaryHolder<ID, ENTITY> holder = new GameDictionaryHolder<ID, ENTITY>();
            switch (type)
            {
                case EDictionaryLoadingType.BINARY:
                    // The binary branch passes null as the third callback, whereas LoadHolder
                    // passes a writer that saves the holder back. Registry loading therefore never
                    // writes a file.
                    Utils.LoadBinaryFromResources(GetPath<ENTITY>(type), reader =>
                    {
                        holder.LoadFromBinary(reader, generateLevelBased);
                    }, null);
                    break;
                case EDictionaryLoadingType.JSON:
                    // Resources.Load takes a path relative to a Resources folder with no
                    // extension, for example "Dictionaries/SoundEntityText" for a top-level
                    // SoundEntity with no namespace.
                    TextAsset textAsset = Resources.Load(GetPath<ENTITY>(type)) as TextAsset;
                    string text = textAsset.text;
                    holder.LoadFromJSON(text, generateLevelBased);
                    break;
                default:
                    break;
            }
            // The count is logged before registration. A holder that loaded zero rows is still
            // registered and reported with a count of 0.
            logger.Debug(TypeOf<ENTITY>.Name + "(" + holder.count + ") loaded");
            dictionaries.Add(GetNameByDictionaryType(TypeOf<ENTITY>.Raw), holder);
        }
        else
        {
            // Only logged. The holder already registered for this type keeps serving lookups, and
            // no file is read for the duplicate.
            logger.Error(string.Format("Trying add duplicate game entities dictionary for type = {0}. Ignoring this action", TypeOf<ENTITY>.Name));
        }
    }

    /// <summary>
    /// Appends a freshly read copy of the file's rows to the caller's list. The registry is neither
    /// read nor changed, so this also works before LoadDictionaries.
    /// </summary>
    public static void LoadEntities<ID, ENTITY>(List<ENTITY> result) where ENTITY : IDictionaryEntity<ID>
    {
        List<ENTITY> list = LoadEntities<ID, ENTITY>();
        result.AddRange(list);
    }

    /// <summary>
    /// Always reads the JSON asset, through a new holder built with generateLevelBased false.
    /// </summary>
    public static List<ENTITY> LoadEntities<ID, ENTITY>() where ENTITY : IDictionaryEntity<ID>
    {
        List<ENTITY> result = LoadEntities<ID, ENTITY>(EDictionaryLoadingType.JSON);
        return result;
    }

    /// <summary>
    /// Fills the given holder from its resource file. In the binary branch a writer callback is
    /// passed as well, which lets Utils save the holder's contents. In the JSON branch a missing
    /// asset is not an error: the holder's current contents are written instead, to "&lt;Assets
    /// folder&gt;/Resources/Dictionaries/&lt;Name&gt;Text.json", so the next load finds a file.
    /// File.WriteAllText creates or overwrites the file but not the folder, so the Dictionaries
    /// folder must already exist.
    /// </summary>
    public static void LoadHolder<ID, ENTITY>(GameDictionaryHolder<ID, ENTITY> holder, EDictionaryLoadingType type, bool generateLevelBased) where ENTITY : IDictionaryEntity<ID>
    {
        switch (type)
        {
            case EDictionaryLoadingType.BINARY:
                Utils.LoadBinaryFromResources(GetPath<ENTITY>(type), reader =>
                {
                    holder.LoadFromBinary(reader, generateLevelBased);
                }, writer =>
                {
                    holder.SaveToBinary(writer);
                });
                break;
            case EDictionaryLoadingType.JSON:
                // Uses the generic Resources.Load overload, which gives null when no TextAsset
                // exists at the path. The null check then takes the write branch.
                TextAsset textAsset = Resources.Load<TextAsset>(GetPath<ENTITY>(type));
                if (textAsset != null)
                {
                    string text = textAsset.text;
                    holder.LoadFromJSON(text, generateLevelBased);
                }
                else
                {
                    File.WriteAllText(Application.dataPath + "/Resources/" + GetPath<ENTITY>(type) + ".json", holder.SaveToJSON(), Encoding.UTF8);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds a throwaway holder, loads it with generateLevelBased false and copies its values into
    /// a new list. The caller owns that list. Its order is the enumeration order of the holder's
    /// dictionary, not necessarily the order in the file.
    /// </summary>
    public static List<ENTITY> LoadEntities<ID, ENTITY>(EDictionaryLoadingType type) where ENTITY : IDictionaryEntity<ID>
    {
        GameDictionaryHolder<ID, ENTITY> holder = new GameDictionaryHolder<ID, ENTITY>();
        LoadHolder(holder, type, false);
        List<ENTITY> list = holder.dictionary.Values.ToList();
        return list;
    }

    public static void SaveEntities<ID, ENTITY>(List<ENTITY> data) where ENTITY : IDictionaryEntity<ID>
    {
        SaveEntities<ID, ENTITY>(data, EDictionaryLoadingType.JSON);
    }

    /// <summary>
    /// A null list is logged as an error and nothing is written. Otherwise the rows are put into a
    /// new holder through LoadFromList and saved. When two rows share an id, what is saved depends
    /// on how LoadFromList handles them.
    /// </summary>
    public static void SaveEntities<ID, ENTITY>(List<ENTITY> data, EDictionaryLoadingType type) where ENTITY : IDictionaryEntity<ID>
    {
        if (data == null)
        {
            logger.Error("SaveEntities: data is null");
            return;
        }
        GameDictionaryHolder<ID, ENTITY> holder = new GameDictionaryHolder<ID, ENTITY>();
        holder.LoadFromList(data);
        SaveEntities<ID, ENTITY>(holder, type);
    }

    /// <summary>
    /// ENTITY is used only to build the file path and the log name. The holder's contents are saved
    /// as they are, so a holder of another type is written under this type's file. A null holder is
    /// logged at debug level, not as an error, and nothing happens.
    /// </summary>
    public static void SaveEntities<ID, ENTITY>(IDictionaryHolder holder, EDictionaryLoadingType type) where ENTITY : IDictionaryEntity<ID>
    {
        if (holder == null)
        {
            logger.Debug("SaveEntities: holder is null");
            return;
        }
        switch (type)
        {
            case EDictionaryLoadingType.BINARY:
                Utils.SaveBinaryToResources(GetPath<ENTITY>(type), writer =>
                {
                    holder.SaveToBinary(writer);
                });
                break;
            case EDictionaryLoadingType.JSON:
                // Overwrites any existing file completely with the holder's JSON in UTF-8. Nothing
                // is merged with earlier contents.
                File.WriteAllText(Application.dataPath + "/Resources/" + GetPath<ENTITY>(type) + ".json", holder.SaveToJSON(), Encoding.UTF8);
                break;
            default:
                break;
        }
        logger.Debug(TypeOf<ENTITY>.Name + "(" + holder.count + ") saved");
    }

    /// <summary>
    /// Builds the Resources-relative path without an extension. For a top-level type SoundEntity
    /// with no namespace, BINARY gives "Dictionaries/SoundEntity" and JSON gives
    /// "Dictionaries/SoundEntityText". Any other enum value gives null.
    /// </summary>
    public static string GetPath<T>(EDictionaryLoadingType type)
    {
        switch (type)
        {
            case EDictionaryLoadingType.BINARY:
                return "Dictionaries/" + GetNameByDictionaryType(TypeOf<T>.Raw);
            case EDictionaryLoadingType.JSON:
                return "Dictionaries/" + GetNameByDictionaryType(TypeOf<T>.Raw) + "Text";
        }
        return null;
    }

    /// <summary>
    /// Returns 0 without logging when the type is not registered. An unregistered type and an empty
    /// table therefore look the same.
    /// </summary>
    public static int GetDictionaryCount<ID, ENTITY>() where ENTITY : IDictionaryEntity<ID>
    {
        string keyType = GetNameByDictionaryType(TypeOf<ENTITY>.Raw);
        if (dictionaries.ContainsKey(keyType))
        {
            return dictionaries[keyType].count;
        }
        return 0;
    }

    /// <summary>
    /// Converts each boxed key from the holder to ID. ID must match the key type the holder was
    /// registered with, or the cast throws InvalidCastException. A missing registration gives an
    /// empty list plus a logged error.
    /// </summary>
    public static List<ID> GetDictionaryKeys<ID, ENTITY>() where ENTITY : IDictionaryEntity<ID>
    {
        List<ID> keys = new List<ID>();
        string keyType = GetNameByDictionaryType(TypeOf<ENTITY>.Raw);
        if (dictionaries.ContainsKey(keyType))
        {
            List<object> objs = dictionaries[keyType].GetKeys();
            for (int i = 0; i < objs.Count; i++)
            {
                keys.Add((ID)objs[i]);
            }
            return keys;
        }
        logger.Error(string.Format("Dictionary not found for key = {0}, value = {1}", TypeOf<ID>.Name, TypeOf<ENTITY>.Name));
        return keys;
    }

    /// <summary>
    /// The `as` cast gives null both when nothing is registered under the name and when the
    /// registered holder has different generic arguments. Only the first case is logged.
    /// </summary>
    private static GameDictionaryHolder<ID, ENTITY> GetDictionary<ID, ENTITY>() where ENTITY : IDictionaryEntity<ID>
    {
        string keyType = GetNameByDictionaryType(TypeOf<ENTITY>.Raw);
        if (dictionaries.ContainsKey(keyType))
        {
            return dictionaries[keyType] as GameDictionaryHolder<ID, ENTITY>;
        }
        logger.Error(string.Format("Dictionary not found for key = {0}, value = {1}", TypeOf<ID>.Name, TypeOf<ENTITY>.Name));
        return null;
    }

    /// <summary>
    /// Appends to the caller's list, so entries already in it are kept and duplicates are not
    /// filtered.
    /// </summary>
    public static void GetAllDictionaryObjects<ID, ENTITY>(List<ENTITY> result) where ENTITY : IDictionaryEntity<ID>, new()
    {
        result.AddRange(GetAllDictionaryObjects<ID, ENTITY>());
    }

    /// <summary>
    /// Returns a new list copied from the holder's values on each call. Every Build step relies on
    /// this: callers can sort or change the result without touching the registry, as
    /// BuildSinmeterRates does.
    /// </summary>
    public static List<ENTITY> GetAllDictionaryObjects<ID, ENTITY>() where ENTITY : IDictionaryEntity<ID>, new()
    {
        string keyType = GetNameByDictionaryType(TypeOf<ENTITY>.Raw);
        if (dictionaries.ContainsKey(keyType))
        {
            GameDictionaryHolder<ID, ENTITY> holder = dictionaries[keyType] as GameDictionaryHolder<ID, ENTITY>;
            return holder.dictionary.Values.ToList();
        }
        logger.Error("Dict not contain " + TypeOf<ENTITY>.Name);
        return new List<ENTITY>();
    }

    /// <summary>
    /// For a registered type the result comes from the holder's GetById. An unregistered type logs
    /// an error and returns default(ENTITY), which is null for class entities. Every Build step
    /// treats null as "not found".
    /// </summary>
    public static ENTITY GetEntityById<ID, ENTITY>(ID id) where ENTITY : IDictionaryEntity<ID>, new()
    {
        string keyType = GetNameByDictionaryType(TypeOf<ENTITY>.Raw);
        if (dictionaries.ContainsKey(keyType))
        {
            GameDictionaryHolder<ID, ENTITY> holder = dictionaries[keyType] as GameDictionaryHolder<ID, ENTITY>;
            return holder.GetById(id);
        }
        logger.Error("Dict not contain " + TypeOf<ENTITY>.Name);
        return default(ENTITY);
    }

    /// <summary>
    /// Quiet counterpart of GetEntityById: an unregistered type returns false without logging.
    /// </summary>
    public static bool HasEntityById<ID, ENTITY>(ID id) where ENTITY : IDictionaryEntity<ID>
    {
        string keyType = GetNameByDictionaryType(TypeOf<ENTITY>.Raw);
        if (dictionaries.ContainsKey(keyType))
        {
            return dictionaries[keyType].ContainsId(id);
        }
        return false;
    }

    /// <summary>
    /// Computes the registry key for an entity type. While the application is playing, results are
    /// cached per Type. Outside play mode, such as in editor tooling, the name is recomputed on
    /// every call, so nothing cached outside play mode can go stale. Empty results are never
    /// cached, so a failing type is recomputed and logged again on each call.
    /// </summary>
    public static string GetNameByDictionaryType(Type _type)
    {
        if (Application.isPlaying)
        {
            if (cachedDictTypes.ContainsKey(_type))
            {
                return cachedDictTypes[_type];
            }
            else
            {
                string tmp = CalcNameByDictionaryType(_type);
                if (!string.IsNullOrEmpty(tmp))
                    cachedDictTypes.Add(_type, tmp);
                return tmp;
            }
        }
        else
        {
            return CalcNameByDictionaryType(_type);
        }
    }

    /// <summary>
    /// Type.ToString separates a nested type from its outer type with '+'. "Outer+Inner" therefore
    /// yields "Inner", and a top-level type yields its full name, including any namespace. A type
    /// nested two levels deep splits into three parts and is rejected with an empty string and an
    /// error.
    /// </summary>
    private static string CalcNameByDictionaryType(Type _type)
    {
        string dictionaryFileName = _type.ToString();
        string[] temp = dictionaryFileName.Split('+');
        if (temp.Length == 0)
        {
            logger.Error("fileName error length=" + temp.Length + ". Maybe it's empty");
            return string.Empty;
        }
        else if (temp.Length == 1)
        {
            return temp[0];
        }
        else if (temp.Length == 2)
        {
            return temp[1];
        }
        else
        {
            logger.Error("fileName error length=" + temp.Length);
            return string.Empty;
        }
    }
    
    /* **************************************************
     * CHARACTER PARAMS BLOCK
     * **************************************************/

    public static int GetCharacterParamByCharacterEntityId(int baseId, int level, ECharacterParam param)
    {
        // Resolves the entity for a base id and level, then reads one param. A missing entity
        // gives 0, which looks the same as a param whose value really is 0.
        CharacterEntity entity = GetCharacterEntityByBaseIdAndLevel(baseId, level);
        return GetCharacterParamByCharacterEntityId(entity, param);
    }
    
    public static int GetCharacterParamByCharacterEntityId(CharacterEntity entity, ECharacterParam param)
    {
        if (entity != null)
        {
            return entity.GetParamValue(param);
        }
        return 0;
    }

    /* **************************************************
     * ROGUE LIKE ABILITY BLOCK
     * **************************************************/

    public static RogueLikeAbilityEntity GetCharacterRogueLikeAbilityByCharacterEntityId(int characterBaseId)
    {
        // Always reads the level 1 row, so the ability is taken from that row whatever level the
        // character has. Null when the base id has no level 1 row or BuildCharacters has not run.
        CharacterEntity entity = GetCharacterEntityByBaseIdAndLevel(characterBaseId, 1);
        if (entity == null)
            return null;
        return GetEntityById<int, RogueLikeAbilityEntity>(entity.RogueLikeAbilityId);
    }

    /// <summary>
    /// The argument is passed on as a character base id. Gives 0 when either the character or its
    /// ability cannot be found.
    /// </summary>
    public static int GetCharacterRogueLikeAbilityCooldownByCharacterEntityId(int entityId)
    {
        RogueLikeAbilityEntity entity = GetCharacterRogueLikeAbilityByCharacterEntityId(entityId);
        return entity != null ? entity.Cooldown : 0;
    }

    /* **************************************************
     * CHARACTER ENTITY BLOCK
     * **************************************************/

    private static readonly Dictionary<ECharacterWeakness, CharacterWeaknessEntity> characterWeaknessEntitiesByWeakness = new Dictionary<ECharacterWeakness, CharacterWeaknessEntity>();
    /// <summary>
    /// Both maps are filled by BuildCharacterEntities. When several rows share an enum value, only
    /// the first row read is kept.
    /// </summary>
    private static readonly Dictionary<ECharacterParam, CharacterParamEntity> characterParamEntitiesByParam = new Dictionary<ECharacterParam, CharacterParamEntity>();
    
    /// <summary>
    /// Indexes params and weaknesses by their enum values. The TryGetValue guards make the first
    /// row per enum value win, and later rows with the same value are dropped without a log. Both
    /// maps are cleared first, so a rebuild does not keep stale rows.
    /// </summary>
    private static void BuildCharacterEntities()
    {
        characterParamEntitiesByParam.Clear();
        characterWeaknessEntitiesByWeakness.Clear();
        List<CharacterParamEntity> paramEntities = GetAllDictionaryObjects<int, CharacterParamEntity>();
        for (int i = 0; i < paramEntities.Count; ++i)
        {
            CharacterParamEntity paramEntity = paramEntities[i];
            CharacterParamEntity temp = null;
            if (!characterParamEntitiesByParam.TryGetValue(paramEntity.Param, out temp))
            {
                characterParamEntitiesByParam.Add(paramEntity.Param, paramEntity);
            }
        }
        List<CharacterWeaknessEntity> weaknessEntities = GetAllDictionaryObjects<int, CharacterWeaknessEntity>();
        for (int i = 0; i < weaknessEntities.Count; ++i)
        {
            CharacterWeaknessEntity paramEntity = weaknessEntities[i];
            CharacterWeaknessEntity temp = null;
            if (!characterWeaknessEntitiesByWeakness.TryGetValue(paramEntity.Weakness, out temp))
            {
                characterWeaknessEntitiesByWeakness.Add(paramEntity.Weakness, paramEntity);
            }
        }
    }

    /// <summary>
    /// Null both for an enum value with no row and before BuildDictionaries has run.
    /// </summary>
    public static CharacterParamEntity GetCharacterParamEntityByParam(ECharacterParam param)
    {
        CharacterParamEntity temp = null;
        if (characterParamEntitiesByParam.TryGetValue(param, out temp))
        {
            return temp;
        }
        return null;
    }
    
    /// <summary>
    /// Falls back to white when no weakness row exists, so callers always get a usable color.
    /// </summary>
    public static Color GetCharacterWeaknessColorByWeakness(ECharacterWeakness weakness)
    {
        CharacterWeaknessEntity paramWeakness = GetCharacterWeaknessEntityByWeakness(weakness);
        if (paramWeakness == null)
        {
            return Color.white;
        }
        return paramWeakness.TextColor;
    }

    /// <summary>
    /// IconName is a Resources path. The sprite is loaded on each call and not cached here, and a
    /// missing row or asset gives null.
    /// </summary>
    public static Sprite GetCharacterWeaknessSpriteByWeakness(ECharacterWeakness weakness)
    {
        CharacterWeaknessEntity paramWeakness = GetCharacterWeaknessEntityByWeakness(weakness);
        if (paramWeakness == null)
        {
            return null;
        }
        return Resources.Load<Sprite>(paramWeakness.IconName);
    }

    public static CharacterWeaknessEntity GetCharacterWeaknessEntityByWeakness(ECharacterWeakness weakness)
    {
        CharacterWeaknessEntity temp = null;
        if (characterWeaknessEntitiesByWeakness.TryGetValue(weakness, out temp))
        {
            return temp;
        }
        return null;
    }

    /* **************************************************
     * PASSIVE EFFECT ENTITY BLOCK
     * **************************************************/

    private static readonly Dictionary<EPassiveEffectType, PassiveEffectTypeEntity> passiveEffectTypeEntitiesByType = new Dictionary<EPassiveEffectType, PassiveEffectTypeEntity>();

    /// <summary>
    /// Keys the passive effect table by its Type enum. When several rows share a type, the first
    /// row read wins and the rest are skipped without a log.
    /// </summary>
    private static void BuildPassiveEffectTypeEntities()
    {
        passiveEffectTypeEntitiesByType.Clear();
        List<PassiveEffectTypeEntity> result = GetAllDictionaryObjects<int, PassiveEffectTypeEntity>();
        for (int i = 0; i < result.Count; ++i)
        {
            PassiveEffectTypeEntity passive = result[i];
            if (!passiveEffectTypeEntitiesByType.ContainsKey(passive.Type))
            {
                passiveEffectTypeEntitiesByType.Add(passive.Type, passive);
            }
        }
    }

    /// <summary>
    /// Null when no row has this type or the index has not been built.
    /// </summary>
    public static PassiveEffectTypeEntity GetPassiveEffectTypeEntityByType(EPassiveEffectType type)
    {
        PassiveEffectTypeEntity temp = null;
        if (passiveEffectTypeEntitiesByType.TryGetValue(type, out temp))
        {
            return temp;
        }
        return null;
    }

    /* **************************************************
     * CHARACTER MASK BLOCK
     * **************************************************/

    public static ECharacterInfoMask GetCharacterInfoMask(int monsterBaseId, int monsterLevel, BestiaryCharacterInfo bestiaryInfo)
    {
        // Collects every info flag the player has unlocked for a monster by kill count. A null
        // bestiary record counts as 0 kills. Each BestiaryParams threshold with Kills at or below
        // the count adds its mask, so the thresholds need not be sorted. With thresholds 0→A, 5→B
        // and 10→C, 7 kills give A|B.
        uint kills = bestiaryInfo != null ? bestiaryInfo.kills : 0;
        ECharacterInfoMask mask = ECharacterInfoMask.NONE;
        CharacterEntity entity = GetCharacterEntityByBaseIdAndLevel(monsterBaseId, monsterLevel);
        for (int i = 0; i < entity.BestiaryParams.Length; ++i)
        {
            if (entity.BestiaryParams[i].Kills <= kills)
            {
                mask |= entity.BestiaryParams[i].InfoMask;
            }
        }
        return mask;
    }

    /* **************************************************
     * ACT BLOCK
     * **************************************************/

    private static readonly Dictionary<int, ActEntity> allActsByLocationId = new Dictionary<int, ActEntity>();

    /// <summary>
    /// Maps each location id to the act that lists it. Null acts are skipped. Location ids with no
    /// LocationEntity are logged and skipped. When two acts list the same location, the first act
    /// read keeps it and the later one is logged as a duplicate. The key is the Id of the resolved
    /// LocationEntity.
    /// </summary>
    private static void BuildActs()
    {
        allActsByLocationId.Clear();
        List<ActEntity> allActs = GetAllDictionaryObjects<int, ActEntity>();
        for (int i = 0; i < allActs.Count; ++i)
        {
            ActEntity act = allActs[i];
            if (act == null)
                continue;
            for (int j = 0; j < act.LocationIds.Length; ++j)
            {
                int locationEntityId = act.LocationIds[j];
                LocationEntity locationEntity = GetEntityById<int, LocationEntity>(locationEntityId);
                if (locationEntity == null)
                {
                    logger.Error("BuildActs: " + TypeOf<LocationEntity>.Name + " is null by id=" + locationEntityId);
                    continue;
                }
                ActEntity temp = null;
                if (!allActsByLocationId.TryGetValue(locationEntity.Id, out temp))
                {
                    temp = act;
                    allActsByLocationId.Add(locationEntity.Id, temp);
                }
                else
                {
                    logger.Error("BuildActs: " + TypeOf<LocationEntity>.Name + " with id=" + locationEntity.Id + " already exist");
                }
            }
        }
    }

    /// <summary>
    /// Null when no act lists this location or BuildActs has not run.
    /// </summary>
    public static ActEntity GetActByLocationId(int locationId)
    {
        ActEntity temp = null;
        if (allActsByLocationId.TryGetValue(locationId, out temp))
        {
            return temp;
        }
        return null;
    }

    /* **************************************************
     * CHARACTER BLOCK
     * **************************************************/

    // baseId - level - entity
    private static Dictionary<int, Dictionary<int, CharacterEntity>> charactersByBaseIdAndLevel = new Dictionary<int, Dictionary<int, CharacterEntity>>();
    // baseId - maxLevel
    private static Dictionary<int, int> charactersLevelByBaseId = new Dictionary<int, int>();
    // Same for npc
    private static Dictionary<int, Dictionary<int, NPCEntity>> npcsByBaseIdAndLevel = new Dictionary<int, Dictionary<int, NPCEntity>>();
    /// <summary>
    /// These maps hold the highest Level seen per base id, not the number of levels. Levels may
    /// have gaps, so a lookup at any level up to that maximum can still return null.
    /// </summary>
    private static Dictionary<int, int> npcsLevelByBaseId = new Dictionary<int, int>();

    /// <summary>
    /// Clears all four maps, then groups characters and NPCs separately with the same routine, so
    /// they can share base ids without clashing.
    /// </summary>
    private static void BuildCharacters()
    {
        charactersByBaseIdAndLevel.Clear();
        charactersLevelByBaseId.Clear();
        npcsByBaseIdAndLevel.Clear();
        npcsLevelByBaseId.Clear();

        List<CharacterEntity> charactersList = GetAllDictionaryObjects<int, CharacterEntity>();
        ExtractEntities(charactersList, charactersByBaseIdAndLevel, charactersLevelByBaseId);

        List<NPCEntity> npcsList = GetAllDictionaryObjects<int, NPCEntity>();
        ExtractEntities(npcsList, npcsByBaseIdAndLevel, npcsLevelByBaseId);
    }

    /// <summary>
    /// Groups entities by BaseId and then by Level, and tracks the highest level per base id.
    /// Unlike the other builders, a repeated (BaseId, Level) pair overwrites, so the last row read
    /// wins. Rows (7,1), (7,3) and (7,2) give base id 7 the levels {1,2,3} with a maximum of 3.
    /// </summary>
    private static void ExtractEntities<T>(List<T> list, Dictionary<int, Dictionary<int, T>> byBaseId, Dictionary<int, int> levelByBaseId) where T : BaseCharacterEntity
    {
        for (int i = 0; i < list.Count; ++i)
        {
            T entity = list[i];
            int baseId = entity.BaseId;
            Dictionary<int, T> levelDict = null;
            if (!byBaseId.ContainsKey(baseId))
            {
                levelDict = new Dictionary<int, T>();
                byBaseId.Add(baseId, levelDict);
            }
            else
            {
                levelDict = byBaseId[baseId];
            }
            // The overwrite branch is the one place in this file where a later duplicate replaces
            // an earlier one.
            if (!levelDict.ContainsKey(entity.Level))
            {
                levelDict.Add(entity.Level, entity);
            }
            else
            {
                levelDict[entity.Level] = entity;
            }
            // Raises the stored maximum only for a higher level. A later row with a lower level
            // leaves it unchanged.
            if (!levelByBaseId.ContainsKey(baseId))
            {
                levelByBaseId.Add(baseId, entity.Level);
            }
            else
            {
                int maxLevel = levelByBaseId[baseId];
                if (entity.Level > maxLevel)
                {
                    levelByBaseId[baseId] = entity.Level;
                }
            }
        }
    }

    /// <summary>
    /// Level defaults to 1. Null when either the base id or that level is missing.
    /// </summary>
    public static NPCEntity GetNPCEntityByBaseIdAndLevel(int baseId, int level = 1)
    {
        Dictionary<int, NPCEntity> levelDict = null;
        if (npcsByBaseIdAndLevel.TryGetValue(baseId, out levelDict))
        {
            NPCEntity temp = null;
            if (levelDict.TryGetValue(level, out temp))
            {
                return temp;
            }
        }
        return null;
    }

    public static CharacterEntity GetCharacterEntityByBaseIdAndLevel(int baseId, int level = 1)
    {
        Dictionary<int, CharacterEntity> levelDict = null;
        if (charactersByBaseIdAndLevel.TryGetValue(baseId, out levelDict))
        {
            CharacterEntity temp = null;
            if (levelDict.TryGetValue(level, out temp))
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns at most one entity per base id, skipping base ids that lack the requested level. The
    /// order follows the enumeration order of the base id map.
    /// </summary>
    public static List<CharacterEntity> GetCharacterEntitiesByLevel(int level = 1)
    {
        List<CharacterEntity> result = new List<CharacterEntity>();
        foreach (Dictionary<int, CharacterEntity> levelDict in charactersByBaseIdAndLevel.Values)
        {
            CharacterEntity temp = null;
            if (levelDict.TryGetValue(level, out temp))
            {
                result.Add(temp);
            }
        }
        return result;
    }

    /// <summary>
    /// 0 stands for an unknown base id, since any real maximum comes from a row's Level.
    /// </summary>
    public static int GetCharacterEntityMaxLevel(int baseId)
    {
        int temp = 0;
        if (charactersLevelByBaseId.TryGetValue(baseId, out temp))
        {
            return temp;
        }
        return 0;
    }

    public static int GetNPCEntityMaxLevel(int baseId)
    {
        int temp = 0;
        if (npcsLevelByBaseId.TryGetValue(baseId, out temp))
        {
            return temp;
        }
        return 0;
    }

    /* **************************************************
     * CRAFT BLOCK
     * **************************************************/

    // Set of craft ids which required recipe for unlock
    private static readonly List<int> requiredRecipeCraftIds = new List<int>();
    // craft id - icon
    private static readonly Dictionary<int, Sprite> recipeSpritesByCraftId = new Dictionary<int, Sprite>();
    // default crafts
    private static readonly List<CraftEntity> defaultCraftEntities = new List<CraftEntity>();

    /// <summary>
    /// Rebuilds the three craft indexes. The default list receives every craft whose IsHidden is
    /// false, whatever its IsDefault value. The recipe pass marks a craft as needing a recipe only
    /// when IsDefault is false, and stores a sprite for the first recipe that names each craft.
    /// Recipes whose CraftId has no CraftEntity are skipped. The method is public, so it can be
    /// rerun on its own after the registry changes.
    /// </summary>
    public static void BuildCrafts()
    {
        requiredRecipeCraftIds.Clear();
        recipeSpritesByCraftId.Clear();
        defaultCraftEntities.Clear();

        List<CraftEntity> allCrafts = GetAllDictionaryObjects<int, CraftEntity>();
        for (int i = 0; i < allCrafts.Count; ++i)
        {
            CraftEntity craft = allCrafts[i];
            if (craft.IsHidden)
                continue;
            defaultCraftEntities.Add(craft);
        }

        List<CraftRecipeItemEntity> recipes = GetAllDictionaryObjects<int, CraftRecipeItemEntity>();
        for (int i = 0; i < recipes.Count; ++i)
        {
            CraftRecipeItemEntity recipe = recipes[i];
            CraftEntity craft = GetEntityById<int, CraftEntity>(recipe.CraftId);
            if (craft != null)
            {
                // Added once per recipe. A craft named by two recipes appears twice in the list,
                // which Contains in IsCraftRequiredRecipe tolerates.
                if (!craft.IsDefault)
                {
                    requiredRecipeCraftIds.Add(craft.Id);
                }
                // Only the first recipe per craft supplies the icon. A failed Resources.Load
                // stores null, and the getter returns that null just as it would for an unknown
                // craft.
                if (!recipeSpritesByCraftId.ContainsKey(craft.Id))
                {
                    Sprite sprite = Resources.Load<Sprite>(recipe.IconName);
                    recipeSpritesByCraftId.Add(craft.Id, sprite);
                }
            }
        }
        logger.Debug("BuildCrafts: found " + requiredRecipeCraftIds.Count + " items which required recipe for craft");
    }

    /// <summary>
    /// A linear search of a list, so its cost grows with the number of recipe rows.
    /// </summary>
    public static bool IsCraftRequiredRecipe(int craftId)
    {
        return requiredRecipeCraftIds.Contains(craftId);
    }

    public static Sprite GetRecipeSpriteByCraftId(int craftId)
    {
        Sprite sprite = null;
        if (recipeSpritesByCraftId.TryGetValue(craftId, out sprite))
        {
            return sprite;
        }
        return null;
    }

    /// <summary>
    /// Returns the same list instance that BuildCrafts clears and refills, so any change a caller
    /// makes affects later callers and is lost on the next rebuild.
    /// </summary>
    public static List<CraftEntity> GetDefaultCraftEntities()
    {
        return defaultCraftEntities;
    }

    /* **************************************************
     * GLOBAL BUFF MODIFIER TYPES BLOCK
     * **************************************************/

    private static readonly Dictionary<EGlobalBuffModifierType, GlobalBuffModifierTypeEntity> globalBuffModifierTypeEntitiesByType = new Dictionary<EGlobalBuffModifierType, GlobalBuffModifierTypeEntity>();

    /// <summary>
    /// Keys global buff modifier rows by their Type enum. When several rows share a type, the first
    /// one read wins.
    /// </summary>
    private static void BuildGlobalBuffModifierTypes()
    {
        globalBuffModifierTypeEntitiesByType.Clear();
        List<GlobalBuffModifierTypeEntity> result = GetAllDictionaryObjects<int, GlobalBuffModifierTypeEntity>();
        for (int i = 0; i < result.Count; ++i)
        {
            GlobalBuffModifierTypeEntity modifier = result[i];
            if (!globalBuffModifierTypeEntitiesByType.ContainsKey(modifier.Type))
            {
                globalBuffModifierTypeEntitiesByType.Add(modifier.Type, modifier);
            }
        }
    }

    public static GlobalBuffModifierTypeEntity GetGlobalBuffModifierTypeEntityByType(EGlobalBuffModifierType type)
    {
        return globalBuffModifierTypeEntitiesByType.ContainsKey(type) ? globalBuffModifierTypeEntitiesByType[type] : null;
    }

    /* **************************************************
     * ITEM BLOCK
     * **************************************************/
    
    // id - entity (for access by id)
    private static readonly Dictionary<int, UsableItemEntity> allUsableItems = new Dictionary<int, UsableItemEntity>();
    /// <summary>
    /// Every item map is keyed by item Id and filled only by BuildItems. allItems is the union of
    /// the four item tables.
    /// </summary>
    private static readonly Dictionary<int, ItemEntity> allNormalItems = new Dictionary<int, ItemEntity>();
    private static readonly Dictionary<int, ItemEntity> allQuestItems = new Dictionary<int, ItemEntity>();
    private static readonly Dictionary<int, FittingItemEntity> allFittingItems = new Dictionary<int, FittingItemEntity>();
    private static readonly Dictionary<int, CraftRecipeItemEntity> allCraftRecipeItems = new Dictionary<int, CraftRecipeItemEntity>();
    private static readonly Dictionary<int, BaseItemEntity> allItems = new Dictionary<int, BaseItemEntity>();

    /// <summary>
    /// Reads the four item files from disk into standalone holders, in the order normal, usable,
    /// fitting and recipe, and appends the rows to the caller's list. The registry is not used, and
    /// rows that share an id across files all appear.
    /// </summary>
    public static void LoadItemEntities(List<BaseItemEntity> result)
    {
        result.AddRange<BaseItemEntity, ItemEntity>(LoadEntities<int, ItemEntity>());
        result.AddRange<BaseItemEntity, UsableItemEntity>(LoadEntities<int, UsableItemEntity>());
        result.AddRange<BaseItemEntity, FittingItemEntity>(LoadEntities<int, FittingItemEntity>());
        result.AddRange<BaseItemEntity, CraftRecipeItemEntity>(LoadEntities<int, CraftRecipeItemEntity>());
    }

    /// <summary>
    /// Fills the per-category maps and the combined allItems map. The tables are scanned in the
    /// order normal, usable, fitting, recipe. When the same Id appears in more than one table,
    /// allItems keeps the entity from the first table scanned, while each category map still holds
    /// its own entity. Duplicate ids within one table are skipped.
    /// </summary>
    private static void BuildItems()
    {
        allNormalItems.Clear();
        allQuestItems.Clear();
        allUsableItems.Clear();
        allFittingItems.Clear();
        allCraftRecipeItems.Clear();
        allItems.Clear();

        List<ItemEntity> items = GetAllDictionaryObjects<int, ItemEntity>();
        for (int i = 0; i < items.Count; ++i)
        {
            ItemEntity item = items[i];
            if (!allNormalItems.ContainsKey(item.Id))
            {
                allNormalItems.Add(item.Id, item);
            }
            if (!allItems.ContainsKey(item.Id))
            {
                allItems.Add(item.Id, item);
            }
            // Quest items are ItemEntity rows of type QUEST. They stay in allNormalItems too, so
            // isNormalItem and isStackableItem are also true for them.
            if (item.ItemType == EItemType.QUEST && !allQuestItems.ContainsKey(item.Id))
            {
                allQuestItems.Add(item.Id, item);
            }
        }

        List<UsableItemEntity> usableItems = GetAllDictionaryObjects<int, UsableItemEntity>();
        for (int i = 0; i < usableItems.Count; ++i)
        {
            UsableItemEntity item = usableItems[i];
            if (!allUsableItems.ContainsKey(item.Id))
            {
                allUsableItems.Add(item.Id, item);
            }
            if (!allItems.ContainsKey(item.Id))
            {
                allItems.Add(item.Id, item);
            }
        }

        List<FittingItemEntity> fittingItems = GetAllDictionaryObjects<int, FittingItemEntity>();
        for (int i = 0; i < fittingItems.Count; ++i)
        {
            FittingItemEntity item = fittingItems[i];
            if (!allFittingItems.ContainsKey(item.Id))
            {
                allFittingItems.Add(item.Id, item);
            }
            if (!allItems.ContainsKey(item.Id))
            {
                allItems.Add(item.Id, item);
            }
        }

        List<CraftRecipeItemEntity> recipeItems = GetAllDictionaryObjects<int, CraftRecipeItemEntity>();
        for (int i = 0; i < recipeItems.Count; ++i)
        {
            CraftRecipeItemEntity item = recipeItems[i];
            if (!allCraftRecipeItems.ContainsKey(item.Id))
            {
                allCraftRecipeItems.Add(item.Id, item);
            }
            if (!allItems.ContainsKey(item.Id))
            {
                allItems.Add(item.Id, item);
            }
        }
    }

    public static bool isItem(int id)
    {
        return allItems.ContainsKey(id);
    }

    public static bool isQuestItem(int id)
    {
        return allQuestItems.ContainsKey(id);
    }

    public static bool isFittingItem(int id)
    {
        return allFittingItems.ContainsKey(id);
    }

    public static bool isCraftRecipeItem(int id)
    {
        return allCraftRecipeItems.ContainsKey(id);
    }

    public static bool isNormalItem(int id)
    {
        return allNormalItems.ContainsKey(id);
    }

    public static bool isUsableItem(int id)
    {
        return allUsableItems.ContainsKey(id);
    }

    /// <summary>
    /// True for normal and usable items. Because quest items are also in the normal map, they count
    /// as stackable as well.
    /// </summary>
    public static bool isStackableItem(int id)
    {
        return isNormalItem(id) || isUsableItem(id);
    }

    /// <summary>
    /// Null for an unknown id. The result is the entity from whichever table claimed that id first
    /// in BuildItems.
    /// </summary>
    public static BaseItemEntity GetBaseItemEntityById(int id)
    {
        return allItems.ContainsKey(id) ? allItems[id] : null;
    }
    
    /* **************************************************
     * LOCATION DIFFICULTY BLOCK
     * **************************************************/

    // locationId - levelDiff - entity
    private static Dictionary<int, Dictionary<int, LocationDifficultyEntity>> locationDifficultiesByLocationId = new Dictionary<int, Dictionary<int, LocationDifficultyEntity>>();
    // locationId - max level
    public static Dictionary<int, int> locationDifficultyMaxLevels = new Dictionary<int, int>();

    /// <summary>
    /// Assigns each location's difficulties to levels by their position in DifficultyIds, counting
    /// from 1. An id with no entity is logged and leaves a gap, but it still uses up its position.
    /// DifficultyIds [10, 99, 12] with 99 missing gives levels 1 and 3 and a maximum of 3, and a
    /// level 2 lookup returns null. Every location gets an entry, even one whose DifficultyIds is
    /// null, which ends up with an empty map and a maximum of 0.
    /// </summary>
    private static void BuildLocationDifficulties()
    {
        locationDifficultiesByLocationId.Clear();
        locationDifficultyMaxLevels.Clear();
        List<LocationEntity> locationEntities = GetAllDictionaryObjects<int, LocationEntity>();
        for (int i = 0; i < locationEntities.Count; ++i)
        {
            LocationEntity locationEntity = locationEntities[i];
            int max = 0;
            if (!locationDifficultiesByLocationId.ContainsKey(locationEntity.Id))
            {
                locationDifficultiesByLocationId.Add(locationEntity.Id, new Dictionary<int, LocationDifficultyEntity>());
            }
            if (locationEntity.DifficultyIds != null)
            {
                for (int j = 0; j < locationEntity.DifficultyIds.Length; ++j)
                {
                    int difficultytId = locationEntity.DifficultyIds[j];
                    LocationDifficultyEntity difficultyEntity = GetEntityById<int, LocationDifficultyEntity>(difficultytId);
                    if (difficultyEntity != null)
                    {
                        int level = j + 1;
                        if (level > max)
                        {
                            max = level;
                        }
                        // Within one location each position gives a different level, so the
                        // overwrite branch is reached only when two LocationEntity rows share an
                        // Id. In that case the later row wins level by level.
                        if (!locationDifficultiesByLocationId[locationEntity.Id].ContainsKey(level))
                        {
                            locationDifficultiesByLocationId[locationEntity.Id].Add(level, difficultyEntity);
                        }
                        else
                        {
                            locationDifficultiesByLocationId[locationEntity.Id][level] = difficultyEntity;
                        }
                    }
                    else
                    {
                        logger.Error("BuildLocationDifficulties: difficultyEntity with id=" + difficultytId + " not found for locationEntity id=" + locationEntity.Id);
                    }
                }
            }
            else
            {
                logger.Error("BuildLocationDifficulties: locationEntity with id=" + locationEntity.Id + " doesn't have any difficultyIds");
            }
            // Records the highest level for which a difficulty entity was found, which can be less
            // than DifficultyIds.Length when trailing entries are missing.
            if (!locationDifficultyMaxLevels.ContainsKey(locationEntity.Id))
            {
                locationDifficultyMaxLevels.Add(locationEntity.Id, max);
            }
            else
            {
                locationDifficultyMaxLevels[locationEntity.Id] = max;
            }
        }
        logger.Info("BuildLocationDifficulties: registered " + locationDifficultiesByLocationId.Count + " locations with difficulties");
    }

    /// <summary>
    /// Null when either the location or that level is unknown. Valid levels start at 1.
    /// </summary>
    public static LocationDifficultyEntity GetLocationDifficulty(int locationId, int level)
    {
        if (locationDifficultiesByLocationId.ContainsKey(locationId) && locationDifficultiesByLocationId[locationId].ContainsKey(level))
        {
            return locationDifficultiesByLocationId[locationId][level];
        }
        return null;
    }

    /// <summary>
    /// 0 for an unknown location and for a location without any resolvable difficulties.
    /// </summary>
    public static int GetLocationDifficultyMax(int locationId)
    {
        return locationDifficultyMaxLevels.ContainsKey(locationId) ? locationDifficultyMaxLevels[locationId] : 0;
    }

    /* **************************************************
     * LOCATION ROOM BLOCK
     * **************************************************/

    // roomId - entities. Здесь хранятся все префабы элементов локации в виде проходимых и непроходимых объектов на верхнем или нижнем слое
    private static readonly Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> locationRoomElementsOfBottomImpassableByRoomId = new Dictionary<int, RandomList<RandomLocationRoomPrefabElement>>();
    /// <summary>
    /// Each of the four maps holds a weighted pool of prefab elements per room id for one
    /// combination of layer and passability. GetLocationRoomPrefabsDict picks the map by prefab
    /// type.
    /// </summary>
    private static readonly Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> locationRoomElementsOfBottomPassableByRoomId = new Dictionary<int, RandomList<RandomLocationRoomPrefabElement>>();
    private static readonly Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> locationRoomElementsOfTopImpassableByRoomId = new Dictionary<int, RandomList<RandomLocationRoomPrefabElement>>();
    private static readonly Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> locationRoomElementsOfTopPassableByRoomId = new Dictionary<int, RandomList<RandomLocationRoomPrefabElement>>();

    /// <summary>
    /// For each room, resolves its tiles entity and copies that entity's four prefab arrays into
    /// the four pools. A room whose tiles id has no entity is logged and gets no entry in any pool,
    /// so its lookups return null rather than an empty pool.
    /// </summary>
    private static void BuildLocationRooms()
    {
        locationRoomElementsOfBottomImpassableByRoomId.Clear();
        locationRoomElementsOfBottomPassableByRoomId.Clear();
        locationRoomElementsOfTopImpassableByRoomId.Clear();
        locationRoomElementsOfTopPassableByRoomId.Clear();
        List<LocationRoomEntity> locationRoomEntities = GetAllDictionaryObjects<int, LocationRoomEntity>();
        for (int i = 0; i < locationRoomEntities.Count; ++i)
        {
            LocationRoomEntity locationRoomEntity = locationRoomEntities[i];
            LocationTilesEntity locationTilesEntity = GetEntityById<int, LocationTilesEntity>(locationRoomEntity.LocationTilesId);
            if (locationTilesEntity == null)
            {
                logger.Error("BuildLocationRooms: " + TypeOf<LocationTilesEntity>.Name + " not found with id=" + locationRoomEntity.LocationTilesId);
                continue;
            }
            FillDict(locationRoomElementsOfBottomImpassableByRoomId, locationRoomEntity.Id, locationTilesEntity.RogueLikeBottomImpassablePrefabNames);
            FillDict(locationRoomElementsOfBottomPassableByRoomId, locationRoomEntity.Id, locationTilesEntity.RogueLikeBottomPassablePrefabNames);
            FillDict(locationRoomElementsOfTopImpassableByRoomId, locationRoomEntity.Id, locationTilesEntity.RogueLikeTopImpassablePrefabNames);
            FillDict(locationRoomElementsOfTopPassableByRoomId, locationRoomEntity.Id, locationTilesEntity.RogueLikeTopPassablePrefabNames);
        }
    }

    /// <summary>
    /// Creates the pool for this id on first use and appends to it otherwise. Rooms sharing an id
    /// therefore pool their elements together. Each element is wrapped with its own Weight as the
    /// weight it carries in the RandomList.
    /// </summary>
    private static void FillDict(Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> result, int id, LocationRoomPrefabElement[] array)
    {
        RandomList<RandomLocationRoomPrefabElement> takeEntity = null;
        if (!result.ContainsKey(id))
        {
            takeEntity = new RandomList<RandomLocationRoomPrefabElement>();
            result.Add(id, takeEntity);
        }
        else
        {
            takeEntity = result[id];
        }
        for (int j = 0; j < array.Length; ++j)
        {
            LocationRoomPrefabElement element = array[j];
            takeEntity.Add(new RandomLocationRoomPrefabElement(element, element.Weight));
        }
    }

    /// <summary>
    /// Null for a prefab type with no map and for a room with no pool. The pool returned is the
    /// shared instance, not a copy.
    /// </summary>
    public static RandomList<RandomLocationRoomPrefabElement> GetLocationRoomPrefabsByRoomId(int roomId, LocationRoomPrefabElement.ELocationRoomPrefabType prefabType)
    {
        Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> dictionary = GetLocationRoomPrefabsDict(prefabType);
        if (dictionary == null)
            return null;
        RandomList<RandomLocationRoomPrefabElement> temp = null;
        if (dictionary.TryGetValue(roomId, out temp))
        {
            return temp;
        }
        return null;
    }
    

    private static Dictionary<int, RandomList<RandomLocationRoomPrefabElement>> GetLocationRoomPrefabsDict(LocationRoomPrefabElement.ELocationRoomPrefabType prefabType)
    {
        switch (prefabType)
        {
            case LocationRoomPrefabElement.ELocationRoomPrefabType.BOTTOM_IMPASSABLE:
                return locationRoomElementsOfBottomImpassableByRoomId;
            case LocationRoomPrefabElement.ELocationRoomPrefabType.BOTTOM_PASSABLE:
                return locationRoomElementsOfBottomPassableByRoomId;
            case LocationRoomPrefabElement.ELocationRoomPrefabType.TOP_IMPASSABLE:
                return locationRoomElementsOfTopImpassableByRoomId;
            case LocationRoomPrefabElement.ELocationRoomPrefabType.TOP_PASSABLE:
                return locationRoomElementsOfTopPassableByRoomId;
        }
        return null;
    }

    /* **************************************************
     * LOCATION ROOM SCHEMES BLOCK
     * **************************************************/

    private static readonly List<LocationRoomSchemeEntity> allAvailableLocationRoomSchemes = new List<LocationRoomSchemeEntity>();

    /// <summary>
    /// Keeps only rows that are non-null and have IsEnabled set, in the order the holder returns
    /// them.
    /// </summary>
    private static void BuildLocationRoomSchemes()
    {
        allAvailableLocationRoomSchemes.Clear();
        List<LocationRoomSchemeEntity> locationRoomSchemeEntities = GetAllDictionaryObjects<int, LocationRoomSchemeEntity>();
        // Collect only enabled entities
        for (int i = 0; i < locationRoomSchemeEntities.Count; ++i)
        {
            LocationRoomSchemeEntity locationRoomSchemeEntity = locationRoomSchemeEntities[i];
            if (locationRoomSchemeEntity == null || locationRoomSchemeEntity.IsEnabled == false)
            {
                continue;
            }
            allAvailableLocationRoomSchemes.Add(locationRoomSchemeEntity);
        }
    }

    /// <summary>
    /// Returns the shared list itself, so changes made by callers persist until the next rebuild.
    /// </summary>
    public static List<LocationRoomSchemeEntity> GetLocationRoomSchemes()
    {
        return allAvailableLocationRoomSchemes;
    }

    /* **************************************************
     * LOCATION SETTINGS BLOCK
     * **************************************************/

    // locationId - locationSettingsType - ids
    private static readonly Dictionary<int, Dictionary<ELocationSettingsType, List<int>>> locationSettingsIdsByLocationSettingsType = new Dictionary<int, Dictionary<ELocationSettingsType, List<int>>>();
    // locationId - chest weights
    private static readonly Dictionary<int, List<ChestWeightElement>> locationSettingsChestWeightsByLocationId = new Dictionary<int, List<ChestWeightElement>>();
    // locationId - rewards
    private static readonly Dictionary<int, List<RewardsElement>> locationSettingsRewardsByLocationId = new Dictionary<int, List<RewardsElement>>();
    
    /// <summary>
    /// For each location, merges the id lists of every linked settings entity into one list per
    /// settings type, and also collects chest weights and reward bundles. Settings ids with no
    /// entity are skipped without a log. Merged ids are not deduplicated, so an id listed by two
    /// settings entities appears twice, which raises its share when a caller picks from the list.
    /// </summary>
    private static void BuildLocationSettings()
    {
        locationSettingsIdsByLocationSettingsType.Clear();
        locationSettingsChestWeightsByLocationId.Clear();
        locationSettingsRewardsByLocationId.Clear();
        List<LocationEntity> locationEntities = GetAllDictionaryObjects<int, LocationEntity>();
        for (int i = 0; i < locationEntities.Count; ++i)
        {
            LocationEntity locationEntity = locationEntities[i];
            if (locationEntity == null)
                continue;

            Dictionary<ELocationSettingsType, List<int>> settings = null;
            if (!locationSettingsIdsByLocationSettingsType.TryGetValue(locationEntity.Id, out settings))
            {
                settings = new Dictionary<ELocationSettingsType, List<int>>();
                // Pre-seeds an empty list for every ELocationSettingsType value. Lookups for any
                // defined type on a known location therefore never miss, and the Add calls below
                // need no existence checks.
                foreach (ELocationSettingsType value in Enum.GetValues(typeof(ELocationSettingsType)))
                {
                    settings[value] = new List<int>();
                }
                locationSettingsIdsByLocationSettingsType.Add(locationEntity.Id, settings);
            }

            List<ChestWeightElement> chestWeights = null;
            if (!locationSettingsChestWeightsByLocationId.TryGetValue(locationEntity.Id, out chestWeights))
            {
                chestWeights = new List<ChestWeightElement>();
                locationSettingsChestWeightsByLocationId.Add(locationEntity.Id, chestWeights);
            }

            List<RewardsElement> rewards = null;
            if (!locationSettingsRewardsByLocationId.TryGetValue(locationEntity.Id, out rewards))
            {
                rewards = new List<RewardsElement>();
                locationSettingsRewardsByLocationId.Add(locationEntity.Id, rewards);
            }

            if (locationEntity.SettingsIds != null)
            {
                for (int j = 0; j < locationEntity.SettingsIds.Length; ++j)
                {
                    int settingsEntityId = locationEntity.SettingsIds[j];
                    LocationSettingsEntity settingsEntity = GetEntityById<int, LocationSettingsEntity>(settingsEntityId);
                    if (settingsEntity == null)
                    {
                        continue;
                    }
                    foreach (int enemyId in settingsEntity.EnemyIds)
                    {
                        settings[ELocationSettingsType.ENEMY].Add(enemyId);
                    }
                    foreach (int altarId in settingsEntity.AltarIds)
                    {
                        settings[ELocationSettingsType.ALTAR].Add(altarId);
                    }
                    foreach (int fountainId in settingsEntity.FountainIds)
                    {
                        settings[ELocationSettingsType.FOUNTAIN].Add(fountainId);
                    }
                    foreach (int trapId in settingsEntity.TrapIds)
                    {
                        settings[ELocationSettingsType.TRAP].Add(trapId);
                    }
                    // Quests are the only category filtered here: only entries with QuestEnabled
                    // contribute their QuestId.
                    foreach(LocationQuestElement questElement in settingsEntity.QuestIds)
                    {
                        if(questElement.QuestEnabled) settings[ELocationSettingsType.QUEST].Add(questElement.QuestId);
                    }
                    foreach (int eventId in settingsEntity.RandomEventIds)
                    {
                        settings[ELocationSettingsType.RANDOM].Add(eventId);
                    }
                    foreach (ChestWeightElement chestWeight in settingsEntity.ChestWeights)
                    {
                        chestWeights.Add(chestWeight);
                    }
                    // Appends one reward bundle per settings entity. GetLocationSettingsRewards
                    // later chooses among these bundles, not among the individual rewards.
                    rewards.Add(settingsEntity.CommonRewardsItems);
                }
            }
        }
    }

    /// <summary>
    /// Returns the shared list for a known location. An unknown location or type gives a new empty
    /// list, so callers never receive null.
    /// </summary>
    public static List<int> GetLocationSettings(ELocationSettingsType type, int locationId)
    {
        Dictionary<ELocationSettingsType, List<int>> settings = null;
        if (!locationSettingsIdsByLocationSettingsType.TryGetValue(locationId, out settings))
        {
            return new List<int>();
        }
        List<int> result = null;
        if (!settings.TryGetValue(type, out result))
        {
            return new List<int>();
        }
        return result;
    }

    public static List<ChestWeightElement> GetLocationSettingsChestWeights(int locationId)
    {
        List<ChestWeightElement> result = null;
        if (!locationSettingsChestWeightsByLocationId.TryGetValue(locationId, out result))
        {
            return new List<ChestWeightElement>();
        }
        return result;
    }

    /// <summary>
    /// Chooses one of the location's reward bundles through the Random extension and returns its
    /// count and rewards. Returns false, with count 0 and rewards null, when the location is
    /// unknown or the chosen bundle is null.
    /// </summary>
    public static bool GetLocationSettingsRewards(int locationId, out uint count, out RewardWeightElement[] rewards)
    {
        List<RewardsElement> listOfRewards = null;
        if (!locationSettingsRewardsByLocationId.TryGetValue(locationId, out listOfRewards))
        {
            count = 0;
            rewards = null;
            return false;
        }
        RewardsElement selectedReward = listOfRewards.Random();
        if (selectedReward == null)
        {
            count = 0;
            rewards = null;
            return false;
        }
        count = selectedReward.Count;
        rewards = selectedReward.Rewards;
        return true;
    }

    /* **************************************************
     * PASSIVE EFFECT PRIORITIES BLOCK
     * **************************************************/

    private static Dictionary<EPassiveEffectSequence, List<EPassiveEffectType>> allPassiveEffectPrioritiesBySequence = new Dictionary<EPassiveEffectSequence, List<EPassiveEffectType>>();

    /// <summary>
    /// Builds, for each passive effect sequence, the list of effect types in the order of the
    /// entity's PassiveEffectTypes array. That order is what callers receive. Rows that share a
    /// sequence Id have their arrays concatenated in the order the rows are read.
    /// </summary>
    private static void BuildPassiveEffectPriorities()
    {
        allPassiveEffectPrioritiesBySequence.Clear();
        List<PassiveEffectPriorityEntity> priorityEntities = GetAllDictionaryObjects<EPassiveEffectSequence, PassiveEffectPriorityEntity>();
        for (int i = 0; i < priorityEntities.Count; ++i)
        {
            PassiveEffectPriorityEntity priorityEntity = priorityEntities[i];
            List<EPassiveEffectType> result = null;
            if (!allPassiveEffectPrioritiesBySequence.TryGetValue(priorityEntity.Id, out result))
            {
                result = new List<EPassiveEffectType>();
                allPassiveEffectPrioritiesBySequence.Add(priorityEntity.Id, result);
            }
            for (int j = 0; j < priorityEntity.PassiveEffectTypes.Length; ++j)
            {
                EPassiveEffectType type = priorityEntity.PassiveEffectTypes[j];
                result.Add(type);
            }
        }
        logger.Info("BuildPassiveEffectPriorities: registered " + allPassiveEffectPrioritiesBySequence.Count + " passive effect sequences with priorities");
    }

    /// <summary>
    /// Null, not an empty list, for a sequence with no row, unlike the location settings getters.
    /// </summary>
    public static List<EPassiveEffectType> GetPassiveEffectPrioritiesBySequence(EPassiveEffectSequence sequence)
    {
        List<EPassiveEffectType> result = null;
        if (allPassiveEffectPrioritiesBySequence.TryGetValue(sequence, out result))
        {
            return result;
        }
        return null;
    }

    /* **************************************************
	 * SINMETER BLOCK
	 * **************************************************/

    private static readonly Dictionary<IntRange, SinmeterRateEntity> sinmeterRatesByRanges = new Dictionary<IntRange, SinmeterRateEntity>();
    // Default min-max sinmeter values
    private static SinmeterRateEntity min = null, max = null;

    /// <summary>
    /// Sorts the rates by ascending Sinmeter threshold and gives each one the range from the
    /// previous threshold up to one below its own. With thresholds 0, 50 and 100 the ranges are
    /// 0..-1 (empty), 0..49 and 50..99. The lowest and highest entries are kept as min and max for
    /// clamping in GetSinmeterRateByValue.
    /// </summary>
    public static void BuildSinmeterRates()
    {
        min = null;
        max = null;
        sinmeterRatesByRanges.Clear();
        List<SinmeterRateEntity> entities = GetAllDictionaryObjects<int, SinmeterRateEntity>();
        entities.Sort((x, y) =>
        {
            return x.Sinmeter - y.Sinmeter;
        });
        int start = 0;
        for (int i = 0; i < entities.Count; ++i)
        {
            SinmeterRateEntity entity = entities[i];
            // The first range always starts at 0 whatever the lowest threshold is. Two entries
            // with the same threshold give the later one a range whose end is below its start.
            IntRange range = new IntRange(start, entity.Sinmeter - 1);
            start = entity.Sinmeter;
            sinmeterRatesByRanges.Add(range, entity);
            if (i == 0)
            {
                min = entity;
            }
            if (i == entities.Count - 1)
            {
                max = entity;
            }
        }
        logger.Debug("BuildSinmeterRates: found " + sinmeterRatesByRanges.Count + " ranges of sinmeter. Min value=" + min.Sinmeter + ", max value=" + max.Sinmeter);
    }

    /// <summary>
    /// Clamps out-of-range values first. A value of 0 or less gives the lowest entry, and a value
    /// at or above the highest threshold gives the highest entry. Otherwise the first range
    /// containing the value wins. With thresholds 0, 50 and 100, the range 50..99 belongs to the
    /// entity with threshold 100, so a value of 75 maps to that entity. If no range contains the
    /// value, min is returned.
    /// </summary>
    public static SinmeterRateEntity GetSinmeterRateByValue(int value)
    {
        if (value <= 0)
            return min;
        if (value >= max.Sinmeter)
            return max;
        foreach (var kvp in sinmeterRatesByRanges)
        {
            if (kvp.Key.Inside(value))
            {
                return kvp.Value;
            }
        }
        // Fallback for a value that falls in no built range, so the caller still gets the lowest
        // rate instead of null.
        return min;
    }

    /* **************************************************
     * DICTIONARY BLOCK
     * **************************************************/

    private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(GameDictionaries));
    /// <summary>
    /// The registry filled by InitDictionary and read by every lookup. Keys come from
    /// GetNameByDictionaryType, and values are holders stored as IDictionaryHolder and cast back
    /// with `as`.
    /// </summary>
    private static readonly Dictionary<string, IDictionaryHolder> dictionaries = new Dictionary<string, IDictionaryHolder>();
    /// <summary>
    /// Filled only while the application is playing and never cleared. Each Type keeps its first
    /// computed name for the rest of the session.
    /// </summary>
    private static readonly Dictionary<Type, string> cachedDictTypes = new Dictionary<Type, string>();
}
