using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LevelBased;

/// <summary> обертка, которая содержит словарь игровых сущностей </summary>
/// <typeparam name="TID">тип идентификатора игровых сущностей</typeparam>
/// <typeparam name="TENTITY">тип игровых сущностей</typeparam>
public class GameDictionaryHolder<TID, TENTITY> : IDictionaryHolder where TENTITY : IDictionaryEntity<TID>
{
    private Dictionary<TID, TENTITY> _dictionary = new Dictionary<TID, TENTITY>();      // словарь
    
    public GameDictionaryHolder()
    {
        fileName = GameDictionaries.GetNameByDictionaryType(TypeOf<TENTITY>.Raw);
        _dictionary = new Dictionary<TID, TENTITY>();
    }

    public Dictionary<TID, TENTITY> dictionary => _dictionary;
    public Type dictType => TypeOf<TENTITY>.Raw;
    public int count => _dictionary.Count;
    public string fileName { get; private set; }
    
    /// <summary> извлечь игровую сущность по ее id </summary>
    /// <param name="id">id игровой сущности</param>
    /// <returns>игровая сущность</returns>
    public TENTITY GetById(TID id)
    {
        // A missing id gives default(TENTITY), which is null for reference types, instead of
        // throwing.
        return _dictionary.ContainsKey(id) ? _dictionary[id] : default(TENTITY);
    }

    public bool ContainsId(object id)
    {
        // The type check keeps the cast from throwing, so null or an id of another type gives
        // false.
        return id is TID && _dictionary.ContainsKey((TID)id);
    }
    
    /// <summary> загрузить список выбранных игровых сущностей в словарь этого класса </summary>
    /// <param name="list">входной список игровых сущностей</param>
    /// <exception cref="Exception">выбрасывается если словарь уже содержит игровую сущность с заданным id</exception>
    public void LoadFromList(List<TENTITY> list)
    {
        // Entities added before a duplicate id stay in the dictionary when the exception is
        // thrown.
        for (var i = 0; i < list.Count; i++)
        {
            if (!_dictionary.ContainsKey(list[i].Id))
            {
                _dictionary.Add(list[i].Id, list[i]);
            }
            else
            {
                throw new Exception("dictionary " + TypeOf<TENTITY>.Name + " already contains id=" + list[i].Id);
            }
        }
    }

    /// <summary> загрузить игровые сущности из бинарника </summary>
    /// <param name="reader">бинаритный ридер</param>
    public void LoadFromBinary(BinaryReader reader, bool generateLevelBased)
    {
        // The count comes first, matching the layout SaveToBinary writes, so the two methods must
        // change together.
        var count = reader.ReadInt32();
        for (var i = 0; i < count; i++)
        {
            // TENTITY needs a public parameterless constructor, or CreateInstance throws.
            var entity = Activator.CreateInstance<TENTITY>();
            entity.Load(reader);
            LoadEntity(entity, _dictionary, generateLevelBased);
        }
    }

    /// <summary> сохранить игровые сущности в бинарный файл </summary>
    /// <param name="writer">бинарный райтер</param>
    public void SaveToBinary(BinaryWriter writer)
    {
        // Writing the count before the entities lets LoadFromBinary know how many records follow.
        writer.Write(_dictionary.Count);

        foreach (var pair in _dictionary)
        {
            pair.Value.Save(writer);
        }
    }

    /// <summary> загрузить игровые сущности из json'а </summary>
    /// <param name="json">json игровых сущностей</param>
    public void LoadFromJSON(string json, bool generateLevelBased)
    {
        var entities = json.FromJson<TENTITY[]>();
        for (var i = 0; i < entities.Length; i++)
        {
            LoadEntity(entities[i], _dictionary, generateLevelBased);
        }
    }

    /// <summary>
    /// Adds to the given dictionary without clearing it. A duplicate id makes Dictionary.Add throw
    /// ArgumentException, and entities added before it stay in. With generateLevelBased set, a
    /// LevelBasedEntity is replaced by whatever the generator returns, each stored under its own
    /// id.
    /// </summary>
    private void LoadEntity(TENTITY entity, Dictionary<TID, TENTITY> dict, bool generateLevelBased)
    {
        if (generateLevelBased && entity is LevelBasedEntity)
        {
            var generatedEntities = LevelBasedGenerator.Generate(entity);
            for (var i = 0; i < generatedEntities.Count; i++)
            {
                var generatedEntity = generatedEntities[i];
                dict.Add(generatedEntity.Id, generatedEntity);
            }
        }
        else
        {
            dict.Add(entity.Id, entity);
        }
    }

    /// <summary> сохранить игровые сущности в json файл </summary>
    public string SaveToJSON()
    {
        var toSerialize = _dictionary.Values.ToArray();
        var result = toSerialize.ToJson();
        return result;
    }

    /// <summary>
    /// Keys of a value type are boxed here.
    /// </summary>
    public List<object> GetKeys()
    {
        var result = new List<object>();
        foreach (var pair in _dictionary)
        {
            result.Add(pair.Key);
        }

        return result;
    }
    
    public List<TID> GetKeysTypized()
    {
        var result = new List<TID>();
        foreach (var pair in _dictionary)
        {
            result.Add(pair.Key);
        }

        return result;
    }

    public List<object> GetBaseClassObjectList()
    {
        var result = new List<object>();
        foreach (var pair in _dictionary)
        {
            result.Add(pair.Value);
        }

        return result;
    }
}
