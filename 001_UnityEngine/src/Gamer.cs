/*
 * Holds one player's save state as separate info objects (gamer, party, inventory, bestiary,
 * crafts, quests, acts, tutorial, stats) plus one RogueLikeLocationInfo per location entity from
 * GameDictionaries, and reads and writes each as its own file under a per-player Saves folder.
 * Load reads every file and falls back to a new object when a read returns null. Writing is
 * deferred: Save only accumulates a pending mask and location ids, and FlushToFile later writes
 * the flagged parts and clears that state. The item methods move items between party members'
 * fitting slots and inventory slots, or consume usable and recipe items, and return ELoadInfoMask
 * flags that callers can pass on to Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Gamer
{
    /// <summary>
    /// Keys naming each part's file; GetPlayerPrefs prefixes them with the player folder and
    /// GetPlayerPath turns that into a full .dat path.
    /// </summary>
    const string PP_GAMER_INFO = "gamer";
    const string PP_PARTY_INFO = "party";
    const string PP_INVENTORY_INFO = "inventory";
    const string PP_BESTIARY_INFO = "bestiary";
    const string PP_CRAFTS_INFO = "crafts";
    const string PP_QUESTS_INFO = "quests";
    const string PP_ACTS_INFO = "acts";
    const string PP_TUTORIAL_INFO = "tutorial";
    const string PP_STATS_INFO = "stats";
    const string PP_LOCATION = "locations";

    static readonly Log4Unity logger;
    /// <summary>
    /// Prefix of every save path; GetPlayerPath concatenates "Saves/" straight after it without
    /// inserting a separator.
    /// </summary>
    static string mtApplicationPath = string.Empty;
    static string mtApplicationVersion = "unknown";

    /// <summary>
    /// Runs once before the first use of Gamer, so the logger and base path are set before any
    /// instance loads or saves.
    /// </summary>
    static Gamer()
    {
        logger = Log4Unity.GetLogger<Gamer>();

        mtApplicationPath = Utils.GetApplicationPath();
        mtApplicationVersion = UnityEngine.Application.version;
    }

    public int id
    {
        get;
        private set;
    }
    public GamerInfo gamerInfo
    {
        get;
        private set;
    }
    public PartyInfo partyInfo
    {
        get;
        private set;
    }
    public InventoryInfo inventoryInfo
    {
        get;
        private set;
    }
    public BestiaryInfo bestiaryInfo
    {
        get;
        private set;
    }
    public CraftsInfo craftsInfo
    {
        get;
        private set;
    }
    public QuestsInfo questsInfo
    {
        get;
        private set;
    }
    public ActsInfo actsInfo
    {
        get;
        private set;
    }
    public TutorialInfo tutorialInfo
    {
        get;
        private set;
    }
    public StatsInfo statsInfo
    {
        get;
        private set;
    }

    /// <summary>
    /// One entry per location entity, in the order GetAllDictionaryObjects returns them; Load
    /// writes into this array by that same index, so it must already exist with that length before
    /// Load runs.
    /// </summary>
    public RogueLikeLocationInfo[] locationInfos
    {
        get;
        private set;
    }

    /// <summary>
    /// Creates the parts without calling Default on them, unlike Reset and the fallbacks in Load.
    /// It also allocates and fills locationInfos, which Load relies on being present.
    /// </summary>
    public Gamer(int id)
    {
        this.id = id;
        this.gamerInfo = new GamerInfo();
        this.partyInfo = new PartyInfo();
        this.inventoryInfo = new InventoryInfo();
        this.bestiaryInfo = new BestiaryInfo();
        this.craftsInfo = new CraftsInfo();
        this.questsInfo = new QuestsInfo();
        this.actsInfo = new ActsInfo();
        this.tutorialInfo = new TutorialInfo();
        this.statsInfo = new StatsInfo();

        List<LocationEntity> locationEntities = GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>();
        this.locationInfos = new RogueLikeLocationInfo[locationEntities.Count];
        PrepareLocations(this.locationInfos, locationEntities);
    }

    /// <summary>
    /// Replaces every part except gamerInfo with a new defaulted instance and rebuilds all
    /// locations as fresh entries, keeping id and gamerInfo. Nothing reaches disk until Save queues
    /// it and FlushToFile runs.
    /// </summary>
    public void Reset()
    {
        this.partyInfo = new PartyInfo();
        this.partyInfo.Default();

        this.inventoryInfo = new InventoryInfo();
        this.inventoryInfo.Default();

        this.bestiaryInfo = new BestiaryInfo();
        this.bestiaryInfo.Default();

        this.craftsInfo = new CraftsInfo();
        this.craftsInfo.Default();

        this.questsInfo = new QuestsInfo();
        this.questsInfo.Default();

        this.actsInfo = new ActsInfo();
        this.actsInfo.Default();

        this.tutorialInfo = new TutorialInfo();
        this.tutorialInfo.Default();

        this.statsInfo = new StatsInfo();
        this.statsInfo.Default();

        List<LocationEntity> locationEntities = GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>();
        this.locationInfos = new RogueLikeLocationInfo[locationEntities.Count];
        PrepareLocations(this.locationInfos, locationEntities);
    }

    /// <summary>
    /// Acts only when gamerInfo is not yet created: it creates it and queues every part through
    /// ALL_LOAD_INFO_MASK. The files are written only on the next FlushToFile; if gamerInfo is
    /// already created, nothing happens.
    /// </summary>
    public void CreateOrUpdate()
    {
        if (!gamerInfo.isCreated)
        {
            gamerInfo.Create();
            Save(EnumUtils.ALL_LOAD_INFO_MASK);
        }
    }

    /// <summary>
    /// Example: id 3, key "locations", postfix "07" gives base path +
    /// "Saves/Player03/locations_07.dat".
    /// </summary>
    private string GetPlayerPath(string pp, string postfix = null)
    {
        string pr = GetPlayerPrefs(pp, postfix);
        return mtApplicationPath + "Saves/" + pr + ".dat";
    }
    /// <summary>
    /// "Player0" is literal text, so id 12 becomes "Player012". A null or empty postfix adds no
    /// underscore.
    /// </summary>
    private string GetPlayerPrefs(string pp, string postfix = null)
    {
        string pr = "Player0" + this.id + "/" + pp;
        if (!string.IsNullOrEmpty(postfix))
        {
            pr = pr + "_" + postfix;
        }
        return pr;
    }

    /// <summary>
    /// Each part is read independently, so one missing or unreadable file (null result) only resets
    /// that part. gamerInfo falls back to a plain new instance without Default. The method returns
    /// true whenever it runs to the end.
    /// </summary>
    public bool Load()
    {
        this.gamerInfo = Utils.LoadBinary<GamerInfo>(GetPlayerPath(PP_GAMER_INFO));
        if (this.gamerInfo == null)
        {
            this.gamerInfo = new GamerInfo();
        }

        this.partyInfo = Utils.LoadBinary<PartyInfo>(GetPlayerPath(PP_PARTY_INFO));
        if (this.partyInfo == null)
        {
            this.partyInfo = new PartyInfo();
            this.partyInfo.Default();
        }

        this.inventoryInfo = Utils.LoadBinary<InventoryInfo>(GetPlayerPath(PP_INVENTORY_INFO));
        if (this.inventoryInfo == null)
        {
            this.inventoryInfo = new InventoryInfo();
            this.inventoryInfo.Default();
        }
        else if (this.inventoryInfo.isBroken)
        {
            logger.Error(string.Concat(
                this.inventoryInfo.GetType(),
                " is broken for player=",
                id,
                ", must be fix"));

            this.inventoryInfo.Fix();
        }

        this.bestiaryInfo = Utils.LoadBinary<BestiaryInfo>(GetPlayerPath(PP_BESTIARY_INFO));
        if (bestiaryInfo == null)
        {
            this.bestiaryInfo = new BestiaryInfo();
            this.bestiaryInfo.Default();
        }

        this.craftsInfo = Utils.LoadBinary<CraftsInfo>(GetPlayerPath(PP_CRAFTS_INFO));
        if (craftsInfo == null)
        {
            this.craftsInfo = new CraftsInfo();
            this.craftsInfo.Default();
        }

        this.questsInfo = Utils.LoadBinary<QuestsInfo>(GetPlayerPath(PP_QUESTS_INFO));
        if (questsInfo == null)
        {
            this.questsInfo = new QuestsInfo();
            this.questsInfo.Default();
        }
        else if (this.questsInfo.isBroken)
        {
            logger.Error(string.Concat(
                this.questsInfo.GetType(),
                " is broken for player=",
                id,
                ", must be fix"));

            this.questsInfo.Fix();
        }

        this.actsInfo = Utils.LoadBinary<ActsInfo>(GetPlayerPath(PP_ACTS_INFO));
        if (actsInfo == null)
        {
            this.actsInfo = new ActsInfo();
            this.actsInfo.Default();
        }
        else if (this.actsInfo.isBroken)
        {
            logger.Error(string.Concat(
                this.actsInfo.GetType(),
                " is broken for player=",
                id,
                ", must be fix"));

            this.actsInfo.Fix();
        }

        this.tutorialInfo = Utils.LoadBinary<TutorialInfo>(GetPlayerPath(PP_TUTORIAL_INFO));
        if (tutorialInfo == null)
        {
            this.tutorialInfo = new TutorialInfo();
            this.tutorialInfo.Default();
        }

        // Stats are read with the JSON variant, matching SaveBinaryAsJSON in FlushToFile; changing
        // the format on one side requires changing the other.
        this.statsInfo = Utils.LoadBinaryAsJSON<StatsInfo>(GetPlayerPath(PP_STATS_INFO));
        if (this.statsInfo == null)
        {
            this.statsInfo = new StatsInfo();
            this.statsInfo.Default();
        }

        // Each location has its own file, keyed by the entity id as a two-digit postfix. Unlike
        // inventory, quests and acts, a broken location is not fixed but replaced with a fresh,
        // uncreated entry.
        List<LocationEntity> locationEntities = GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>();
        for (int i = 0; i < locationEntities.Count; i++)
        {
            LocationEntity locationEntity = locationEntities[i];

            string locationPostfix = GetLocationPostfix(locationEntity.Id);
            string pp = GetPlayerPath(PP_LOCATION, locationPostfix);
            RogueLikeLocationInfo locationInfo = Utils.LoadBinary<RogueLikeLocationInfo>(pp);
            if (locationInfo == null || locationInfo.isBroken)
            {
                locationInfo = PrepareLocation(locationEntity);
            }

            // Index i lines up with the entity order used when locationInfos was built, so each
            // loaded location keeps its slot in the array.
            this.locationInfos[i] = locationInfo;
        }

        return true;
    }

    /// <summary>
    /// Pads ids below 10 to two digits: 7 becomes "07", while 12 stays "12".
    /// </summary>
    private string GetLocationPostfix(int id)
    {
        return id < 10 ? ("0" + id) : (string.Empty + id);
    }
    
    /// <summary>
    /// Union of all masks passed to Save since the last successful FlushToFile.
    /// </summary>
    private ELoadInfoMask delayedSaveMask = 0;
    /// <summary>
    /// Location ids queued for writing, without duplicates; -1 stands for every location.
    /// </summary>
    private List<int> delayedSaveLocationIds = new List<int>();

    /// <summary>
    /// Records intent only; no file is touched here. A specific id is queued whenever one is given,
    /// and a LOCATION mask with the default id queues -1. Example: Save(LOCATION) queues -1;
    /// Save(PARTY, 5) queues 5 but sets only PARTY, so location 5 is written only if LOCATION is
    /// also pending by flush time.
    /// </summary>
    public void Save(ELoadInfoMask mask, int specialLocationId = -1)
    {
        this.delayedSaveMask |= mask;

        if ((specialLocationId != -1 || mask.Has(ELoadInfoMask.LOCATION)) && !delayedSaveLocationIds.Contains(specialLocationId))
        {
            this.delayedSaveLocationIds.Add(specialLocationId);
        }
    }

    /// <summary>
    /// Returns false and keeps the pending state when nothing is pending or while RunAndSave's
    /// callback is running, so a later call still writes it. Otherwise each flagged part is written
    /// in a fixed order, the pending state is cleared and true is returned.
    /// </summary>
    public bool FlushToFile()
    {
        if (this.delayedSaveMask == 0)
        {
            return false;
        }

        if (this.isDryRun)
        {
            return false;
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.GAMER))
        {
            string pp = GetPlayerPath(PP_GAMER_INFO);
            Utils.SaveBinary(pp, this.gamerInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.PARTY))
        {
            string pp = GetPlayerPath(PP_PARTY_INFO);
            Utils.SaveBinary(pp, this.partyInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.INVENTORY))
        {
            string pp = GetPlayerPath(PP_INVENTORY_INFO);
            Utils.SaveBinary(pp, this.inventoryInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.BESTIARY))
        {
            string pp = GetPlayerPath(PP_BESTIARY_INFO);
            Utils.SaveBinary(pp, this.bestiaryInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.QUESTS))
        {
            string pp = GetPlayerPath(PP_QUESTS_INFO);
            Utils.SaveBinary(pp, this.questsInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.CRAFTS))
        {
            string pp = GetPlayerPath(PP_CRAFTS_INFO);
            Utils.SaveBinary(pp, this.craftsInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.ACTS))
        {
            string pp = GetPlayerPath(PP_ACTS_INFO);
            Utils.SaveBinary(pp, this.actsInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.TUTORIAL))
        {
            string pp = GetPlayerPath(PP_TUTORIAL_INFO);
            Utils.SaveBinary(pp, this.tutorialInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.STATS))
        {
            string pp = GetPlayerPath(PP_STATS_INFO);
            Utils.SaveBinaryAsJSON(pp, this.statsInfo);
            logger.Debug("Save: " + pp);
        }

        if (this.delayedSaveMask.Has(ELoadInfoMask.LOCATION))
        {
            // Writes only the listed locations unless the list is empty or contains -1, in which
            // case the else branch writes all of them. Example: [3, 5] writes locations 3 and 5;
            // [3, -1] writes every location. Ids not found in locationInfos are skipped.
            if (this.delayedSaveLocationIds.Count > 0 && !this.delayedSaveLocationIds.Contains(-1))
            {
                for (int i = 0; i < this.delayedSaveLocationIds.Count; i++)
                {
                    if (this.delayedSaveLocationIds[i] == -1)
                    {
                        continue;
                    }

                    RogueLikeLocationInfo locationInfo = GetLocationById(this.delayedSaveLocationIds[i]);
                    if (locationInfo == null)
                    {
                        continue;
                    }

                    string locationPostfix = GetLocationPostfix(locationInfo.id);
                    string pp = GetPlayerPath(PP_LOCATION, locationPostfix);
                    Utils.SaveBinary(pp, locationInfo);
                    logger.Debug("Save: " + pp);
                }
            }
            else
            {
                for (int i = 0; i < this.locationInfos.Length; i++)
                {
                    RogueLikeLocationInfo locationInfo = this.locationInfos[i];

                    string locationPostfix = GetLocationPostfix(locationInfo.id);
                    string pp = GetPlayerPath(PP_LOCATION, locationPostfix);
                    Utils.SaveBinary(pp, locationInfo);
                    logger.Debug("Save: " + pp);
                }
            }
        }

        logger.Debug("FlushToFile: " + EnumUtils.ToMaskString(this.delayedSaveMask));
        if (this.delayedSaveMask.Has(ELoadInfoMask.LOCATION))
        {
            logger.Debug("FlushToFile: special locations=" +
                (this.delayedSaveLocationIds.Contains(-1) ?
                    "ALL" :
                    ArrayUtils.ToString<int>(this.delayedSaveLocationIds)));
        }
        // Cleared only after every write above has returned, so an exception thrown by a write
        // leaves the mask and ids pending for the next flush.
        this.delayedSaveMask = 0;
        this.delayedSaveLocationIds.Clear();

        return true;
    }

    /// <summary>
    /// True only while RunAndSave's callback executes; FlushToFile checks it and refuses to write
    /// during that time.
    /// </summary>
    private bool isDryRun = false;
    /// <summary>
    /// Runs the callback with flushing suppressed, so a FlushToFile call made inside it writes
    /// nothing. The mask and location id are then queued, and the caller must call FlushToFile
    /// afterwards to write them.
    /// </summary>
    public void RunAndSave(ELoadInfoMask mask, Action callback, int specialLocationId = -1)
    {
        this.isDryRun = true;
        if (callback != null)
        {
            callback();
        }
        this.isDryRun = false;

        Save(mask, specialLocationId);
    }
    
    /// <summary>
    /// Resets all parts in memory but queues only the given mask. Files for parts outside the mask
    /// keep their old contents until they are queued and flushed later.
    /// </summary>
    public void ResetAndSave(ELoadInfoMask mask)
    {
        Reset();
        Save(mask);
    }

    /// <summary>
    /// The INVALID sentinel short-circuits to null. Any other id can still yield null if no entry
    /// in locationInfos has it.
    /// </summary>
    public RogueLikeLocationInfo GetCurrentLocation()
    {
        if (actsInfo.currentLocationId == LocationInfo.INVALID)
        {
            return null;
        }
        return GetLocationById(actsInfo.currentLocationId);
    }

    public RogueLikeLocationInfo GetLocationById(LocationInfo locationInfo)
    {
        return GetLocationById(locationInfo.id);
    }
    /// <summary>
    /// Linear search over locationInfos that returns the first entry with a matching id, or null
    /// when none matches.
    /// </summary>
    public RogueLikeLocationInfo GetLocationById(int locationId)
    {
        for (int i = 0; i < this.locationInfos.Length; i++)
        {
            if (this.locationInfos[i].id == locationId)
            {
                return this.locationInfos[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Calls Create on the existing entry and returns that same instance, so earlier references see
    /// the new state. It does not queue a save, and an unknown id throws instead of returning null.
    /// </summary>
    public RogueLikeLocationInfo CreateLocationById(int locationId, int locationLevel, int seed, int width, int height, Vector2i startPos)
    {
        for (int i = 0; i < this.locationInfos.Length; i++)
        {
            if (this.locationInfos[i].id == locationId)
            {
                this.locationInfos[i].Create(locationLevel, seed, width, height, startPos);
                return this.locationInfos[i];
            }
        }

        throw new Exception("unknown location id=" + locationId);
    }

    /// <summary>
    /// Fills by index; positions past the entity count would stay null, but both callers size the
    /// array to that count, so every position is filled.
    /// </summary>
    private void PrepareLocations(RogueLikeLocationInfo[] array, List<LocationEntity> entities)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (i < entities.Count)
            {
                array[i] = PrepareLocation(entities[i]);
            }
        }
    }

    /// <summary>
    /// The new entry holds only the entity id and is not created yet; CreateLocationById fills it
    /// in later.
    /// </summary>
    private RogueLikeLocationInfo PrepareLocation(LocationEntity entity)
    {
        return new RogueLikeLocationInfo(entity.Id);
    }

    #region << Item Operations >>

    /// <summary>
    /// Both ids are looked up among PARTY members by base id; if either is missing, the failure is
    /// logged and false is returned.
    /// </summary>
    public bool ItemReplace(int srcCharacterId, EFittingItemSlot srcSlotId, int destCharacterId, EFittingItemSlot destSlotId)
    {
        CharacterInfo srcCharacterInfo = partyInfo.GetCharacterByBaseId(srcCharacterId, EPartyLocation.PARTY);
        if (srcCharacterInfo == null)
        {
            logger.Error("srcCharacterInfo is null for id=" + srcCharacterId);
            return false;
        }

        CharacterInfo destCharacterInfo = partyInfo.GetCharacterByBaseId(destCharacterId, EPartyLocation.PARTY);
        if (destCharacterInfo == null)
        {
            logger.Error("destCharacterInfo is null for id=" + destCharacterId);
            return false;
        }

        return ItemReplace(srcCharacterInfo, srcSlotId, destCharacterInfo, destSlotId);
    }
    /// <summary>
    /// Swaps the items in one slot between two characters. Both slot arguments must be equal, so
    /// the item stays in the same kind of slot and no compatibility check is needed. Passing the
    /// same character twice is rejected, and both characters must have the slot.
    /// </summary>
    public bool ItemReplace(CharacterInfo srcCharacterInfo, EFittingItemSlot srcSlotId, CharacterInfo destCharacterInfo, EFittingItemSlot destSlotId)
    {
        if (srcSlotId != destSlotId)
        {
            return false;
        }

        if (srcCharacterInfo == null || destCharacterInfo == null)
        {
            return false;
        }

        if (srcCharacterInfo == destCharacterInfo && srcSlotId == destSlotId)
        {
            // реально обмен себя на себя
            return false;
        }

        if (!srcCharacterInfo.fitting.ContainsKey(srcSlotId))
        {
            return false;
        }

        if (!destCharacterInfo.fitting.ContainsKey(destSlotId))
        {
            return false;
        }
        
        // The source item is held in a temporary before being overwritten. Either side may be
        // null, which moves the item one way and leaves the other slot empty.
        ItemInfo tmpItemInfo = srcCharacterInfo.fitting[srcSlotId];
        srcCharacterInfo.SetFittingItemBySlot(destSlotId, destCharacterInfo.fitting[destSlotId]);
        destCharacterInfo.SetFittingItemBySlot(srcSlotId, tmpItemInfo);

        return true;
    }

    /// <summary>
    /// Picks a party member whose fitting has destSlotId holding null. The break exits only the
    /// inner foreach, so the outer loop keeps scanning and the last such member wins. Example: if
    /// members 0 and 2 both have that slot empty, member 2 is chosen. With no candidate, null is
    /// passed on and the call returns false.
    /// </summary>
    public bool ItemDressUp(int srcSlotId, EInventoryLocation srcLocation, EFittingItemSlot destSlotId)
    {
        CharacterInfo srcCharacterInfo = null;
        for (int i = 0; i < this.partyInfo.party.Length; i++)
        {
            foreach (var kvp in this.partyInfo.party[i].fitting)
            {
                if (kvp.Key == destSlotId)
                {
                    if (kvp.Value == null)
                    {
                        srcCharacterInfo = this.partyInfo.party[i];
                        break;
                    }
                }
            }
        }
        
        return ItemDressUp(srcCharacterInfo, srcSlotId, srcLocation, destSlotId);
    }
    /// <summary>
    /// The inventory item must exist and be a fitting item for destSlotId. The character then gets
    /// it, and the inventory slot gets whatever was fitted before, which may be null.
    /// </summary>
    public bool ItemDressUp(CharacterInfo characterInfo, int srcSlotId, EInventoryLocation srcLocation, EFittingItemSlot destSlotId)
    {
        if (characterInfo == null)
        {
            return false;
        }

        if (!characterInfo.fitting.ContainsKey(destSlotId))
        {
            return false;
        }

        ItemInfo srcItemInfo = inventoryInfo.GetItemBySlot(srcSlotId, srcLocation);
        if (srcItemInfo == null || !CheckFittingItem(srcItemInfo, destSlotId))
        {
            return false;
        }

        ItemInfo tmpItemInfo = characterInfo.fitting[destSlotId];
        characterInfo.SetFittingItemBySlot(destSlotId, srcItemInfo);
        inventoryInfo.SetItemBySlot(srcSlotId, srcLocation, tmpItemInfo);

        return true;
    }

    /// <summary>
    /// Resolves the character among PARTY members by base id, logs and returns false if missing,
    /// then lets the overload choose a free inventory slot.
    /// </summary>
    public bool ItemPullOff(int characterId, EFittingItemSlot srcSlotId)
    {
        CharacterInfo characterInfo = partyInfo.GetCharacterByBaseId(characterId, EPartyLocation.PARTY);
        if (characterInfo == null)
        {
            logger.Error("characterInfo is null for id=" + characterId);
            return false;
        }

        return ItemPullOff(characterInfo, srcSlotId);
    }

    /// <summary>
    /// Looks for a free slot in CARGO first. If CARGO is full and expandable, it grows by one slot
    /// and is searched again; for example, a full cargo of 10 is expanded to 11. Only then is
    /// BACKPACK tried. Returns false when neither yields a slot.
    /// </summary>
    public bool ItemPullOff(CharacterInfo characterInfo, EFittingItemSlot srcSlotId)
    {
        if (characterInfo == null)
        {
            return false;
        }
        
        byte emptySlotId = 0;
        EInventoryLocation emptyLocation = EInventoryLocation.CARGO;

        bool success = false;
        if (!success)
        {
            success = inventoryInfo.GetEmptyItemSlot(EInventoryLocation.CARGO, out emptySlotId);
            if (!success)
            {
                // no free space for cargo item, expand!
                IItemInfos<ItemInfo> cargo = inventoryInfo.GetArrayByLocation(
                    EInventoryLocation.CARGO);
                if (cargo.CanExpand)
                {
                    cargo.Expand(cargo.Count + 1);
                    success = inventoryInfo.GetEmptyItemSlot(EInventoryLocation.CARGO, out emptySlotId);
                }
            }
            emptyLocation = EInventoryLocation.CARGO;
        }
        if (!success)
        {
            success = inventoryInfo.GetEmptyItemSlot(EInventoryLocation.BACKPACK, out emptySlotId);
            emptyLocation = EInventoryLocation.BACKPACK;
        }
        if (success)
        {
            return ItemPullOff(characterInfo, srcSlotId, emptySlotId, emptyLocation);
        }

        return false;
    }
    public bool ItemPullOff(int characterId, EFittingItemSlot srcSlotId, int destSlotId, EInventoryLocation destLocation)
    {
        CharacterInfo characterInfo = partyInfo.GetCharacterByBaseId(characterId, EPartyLocation.PARTY);
        if (characterInfo == null)
        {
            logger.Error("characterInfo is null for id=" + characterId);
            return false;
        }

        return ItemPullOff(characterInfo, srcSlotId, destSlotId, destLocation);
    }
    /// <summary>
    /// Moves the fitted item into a chosen inventory slot and puts that slot's item onto the
    /// character. The inventory item must therefore fit srcSlotId unless it is null.
    /// </summary>
    public bool ItemPullOff(CharacterInfo characterInfo, EFittingItemSlot srcSlotId, int destSlotId, EInventoryLocation destLocation)
    {
        if (characterInfo == null)
        {
            return false;
        }

        if (!characterInfo.fitting.ContainsKey(srcSlotId))
        {
            logger.Error("characterInfo id=" + characterInfo.baseId +  " does not contains fitting slot " + srcSlotId);
            return false;
        }

        IItemInfos<ItemInfo> itemInfos = inventoryInfo.GetArrayByLocation(destLocation);
        // A slot past the end grows the container just enough to include it when it can expand.
        // Example: Count 8 and destSlotId 10 leads to Expand(11); a container that cannot expand
        // returns false.
        if (destSlotId >= itemInfos.Count)
        {
            if (itemInfos.CanExpand)
            {
                // сверх меры! Расширяем!
                itemInfos.Expand(destSlotId + 1);
            }
            else
            {
                return false;
            }
        }

        ItemInfo destItemInfo = itemInfos[destSlotId];
        if (destItemInfo != null && !CheckFittingItem(destItemInfo, srcSlotId))
        {
            return false;
        }

        ItemInfo srcItemInfo = characterInfo.fitting[srcSlotId];
        characterInfo.SetFittingItemBySlot(srcSlotId, destItemInfo);
        inventoryInfo.SetItemBySlot(destSlotId, destLocation, srcItemInfo);

        return true;
    }

    /// <summary>
    /// True only when the item is non-empty, its dictionary entity is a FittingItemEntity, and that
    /// entity's FittingSlot equals slotId.
    /// </summary>
    private bool CheckFittingItem(ItemInfo itemInfo, EFittingItemSlot slotId)
    {
        EFittingItemSlot fittingSlotId;
        if (!GetFittingItemType(itemInfo, out fittingSlotId))
        {
            return false;
        }

        if (fittingSlotId != slotId)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// slotId is set to ARMOR before any check, so it holds ARMOR whenever this returns false; only
    /// a true result makes it meaningful.
    /// </summary>
    private bool GetFittingItemType(ItemInfo itemInfo, out EFittingItemSlot slotId)
    {
        slotId = EFittingItemSlot.ARMOR;

        if (itemInfo.isEmpty)
        {
            return false;
        }

        BaseItemEntity entity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
        if (entity == null || !(entity is FittingItemEntity))
        {
            return false;
        }

        FittingItemEntity fie = entity as FittingItemEntity;
        slotId = fie.FittingSlot;

        return true;
    }

    #endregion

    #region << Usable Items >>
    /// <summary>
    /// Returns the mask of parts it changed, ready to pass to Save, or 0 when nothing changed.
    /// Fitting items are dressed onto a party member chosen by the slot-based ItemDressUp overload,
    /// and recipe items teach their craft.
    /// </summary>
    public ELoadInfoMask UseItem(int srcSlotId, EInventoryLocation srcLocation)
    {
        ELoadInfoMask result = 0;
        ItemInfo itemInfo = inventoryInfo.GetItemBySlot(srcSlotId, srcLocation);
        if (itemInfo == null)
        {
            return result;
        }

        if (GameDictionaries.isFittingItem(itemInfo.itemId))
        {
            EFittingItemSlot fittingItemSlotId;
            GetFittingItemType(itemInfo, out fittingItemSlotId);

            if (ItemDressUp(srcSlotId, srcLocation, fittingItemSlotId))
            {
                result |= ELoadInfoMask.INVENTORY;
                result |= ELoadInfoMask.PARTY;
            }
        }
        else if (GameDictionaries.isCraftRecipeItem(itemInfo.itemId))
        {
            result |= UseCraftRecipeUnsafe(itemInfo, srcSlotId, srcLocation);
        }

        return result;
    }

    /// <summary>
    /// Applies an item to one PARTY character. The slot must hold a non-empty item with a positive
    /// amount. Usable items must pass the character's target permissions, and recipe items are
    /// handled as in the other overload.
    /// </summary>
    public ELoadInfoMask UseItem(int srcSlotId, EInventoryLocation srcLocation, int characterId)
    {
        ELoadInfoMask result = 0;

        CharacterInfo characterInfo = partyInfo.GetCharacterByBaseId(characterId, EPartyLocation.PARTY);
        if (characterInfo == null)
        {
            logger.Error("characterInfo is null for id=" + characterId);
            return result;
        }

        ItemInfo itemInfo = inventoryInfo.GetItemBySlot(srcSlotId, srcLocation);
        if (itemInfo == null || itemInfo.isEmpty || itemInfo.amount <= 0)
        {
            return result;
        }

        if (GameDictionaries.isUsableItem(itemInfo.itemId))
        {
            UsableItemEntity itemEntity = GameDictionaries.GetEntityById<int, UsableItemEntity>(itemInfo.itemId);

            if (!TargetPermissions.CheckPermission((ICharacter)characterInfo, itemEntity.TargetPermissionsMask))
            {
                return result;
            }

            // One unit is removed before any effect runs; if removal fails, no effect is applied
            // and the mask stays 0.
            if (inventoryInfo.RemoveItem(srcSlotId, srcLocation, 1))
            {
                result |= ELoadInfoMask.INVENTORY;
                // Runs the item entity's Elements as tasks on the character and merges the mask
                // they return. The global buff pass then asks each use-item modifier whether this
                // usable type affects it, passing its session count or 0, and merges that result
                // too.
                ActTasks tasks = ActTasks.Create((ICharacter)characterInfo, itemEntity.Elements);
                result |= tasks.Run(characterInfo);

                if (RogueLikeController.GlobalBuffs != null)
                {
                    result |= RogueLikeController.GlobalBuffs.Process<AbstractUseItemGlobalBuffModifier>(
                    modifier =>
                    {
                        int sessions;
                        if (modifier.Affected(itemEntity.UsableType, out sessions))
                        {
                            return sessions;
                        }
                        return 0;
                    }
                    );
                }
            }
        }
        else if (GameDictionaries.isCraftRecipeItem(itemInfo.itemId))
        {
            result |= UseCraftRecipeUnsafe(itemInfo, srcSlotId, srcLocation);
        }
        return result;
    }

    /// <summary>
    /// Reads and updates craftsInfo through GamerController.gamer instead of this instance. A craft
    /// that is already known leaves the item unconsumed and returns 0. Otherwise one unit is
    /// removed and the craft is learned, returning INVENTORY and CRAFTS.
    /// </summary>
    private ELoadInfoMask UseCraftRecipeUnsafe(ItemInfo item, int srcSlotId, EInventoryLocation srcLocation)
    {
        ELoadInfoMask result = 0;
        CraftRecipeItemEntity itemEntity = GameDictionaries.GetEntityById<int, CraftRecipeItemEntity>(item.itemId);

        if (GamerController.gamer.craftsInfo.IsCraftKnown(itemEntity.CraftId))
        {
            return result;
        }

        if (inventoryInfo.RemoveItem(srcSlotId, srcLocation, 1))
        {
            result |= ELoadInfoMask.INVENTORY;

            GamerController.gamer.craftsInfo.AddKnownCraft(itemEntity.CraftId);
            result |= ELoadInfoMask.CRAFTS;
        }

        return result;
    }
    #endregion
}
