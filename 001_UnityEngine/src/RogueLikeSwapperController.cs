/*
 * Fills map tiles with content of a requested type. Overloads that take a scene tile run the
 * data-level work inside UpdateTileAndVisual, which raises a tile event when the type changed and
 * refreshes the visuals. The location overload looks up the location and difficulty entities. The
 * type switch then builds battle, boss, chest, random event, trap, altar, fountain or shop content
 * from the location's settings tables. When content can't be built, the tile is mostly set to
 * NONE, an error is logged and false is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeSwapperController : MonoBehaviour
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeSwapperController>();

    /// <summary>
    /// Snapshots the type, runs func, and calls AddTileEvent with actRoomId only if the type
    /// differs afterwards. It refreshes the visual whether or not func succeeded and returns func's
    /// result. A null tile or func returns false and runs nothing.
    /// </summary>
    private bool UpdateTileAndVisual(RogueLikeTile tile, Func<bool> func)
    {
        if ((tile == null) || (func == null))
        {
            return false;
        }
        ERogueLikeTileType tileType = tile.type;
        bool changed = func();
        if (tile.type != tileType)
        {
            tile.AddTileEvent(tile.actRoomId);
        }
        tile.UpdateVisual();
        return changed;
    }

    public bool UpdateTile(ERogueLikeTileType type, RogueLikeTile tile, RogueLikeLocationInfo location)
    {
        // The lambda keeps the data change inside the type-change check of UpdateTileAndVisual.
        return UpdateTileAndVisual(tile, () =>
        {
            return UpdateTile(type, tile.info, location);
        });
    }

    public bool UpdateTile(ERogueLikeTileType type, RogueLikeTileInfo tile, RogueLikeLocationInfo location)
    {
        if (tile == null)
        {
            logger.Error($"UpdateTileInternal: tile is null");
            return false;
        }
        if (location == null)
        {
            logger.Error($"UpdateTileInternal: location is null");
            return false;
        }
        int locationId = location.id;
        LocationEntity locationEntity = GameDictionaries.GetEntityById<int, LocationEntity>(locationId);
        if (locationEntity == null)
        {
            logger.Error($"UpdateTileInternal: {TypeOf<LocationEntity>.Name} is null for locationId={locationId}");
            return false;
        }
        int locationLevel = location.level;
        LocationDifficultyEntity locationDifficulty = GameDictionaries.GetLocationDifficulty(locationId, locationLevel);
        // A missing difficulty is logged but not returned on; the null is still passed to
        // RogueLikeDifficultyInfo and used below.
        if (locationDifficulty == null)
        {
            logger.Error($"UpdateTileInternal: {TypeOf<LocationDifficultyEntity>.Name} is null for locationId={locationId} and locationLevel {locationLevel}");
        }
        RogueLikeDifficultyInfo difficulty = new RogueLikeDifficultyInfo(locationDifficulty);
        // Calls the data-level overload directly, so no visual refresh happens here; the
        // tile-level overload above adds it.
        return UpdateTile(type, tile, locationEntity, difficulty);
    }

    public bool UpdateTile(ERogueLikeTileType type, RogueLikeTile tile, LocationEntity locationEntity, RogueLikeDifficultyInfo difficulty)
    {
        return UpdateTileAndVisual(tile, () =>
        {
            return UpdateTile(type, tile.info, locationEntity, difficulty);
        });
    }

    public bool UpdateTile(ERogueLikeTileType type, RogueLikeTileInfo tile, LocationEntity locationEntity, RogueLikeDifficultyInfo difficulty)
    {
        switch (type)
        {
            case ERogueLikeTileType.BATTLE:
                // One enemy for each id in the location's ENEMIES setting. Each enemy gets its own
                // random pick from difficulty.levels, so three ids could get levels 2, 5 and 2.
                List<CharacterId> characterIds = new List<CharacterId>();
                List<int> linkedCharacters = GameDictionaries.GetLocationSettings(ELocationSettingsType.ENEMIES, locationEntity.Id);
                for (int i = 0; i < linkedCharacters.Count; i++)
                {
                    int level = difficulty.levels.GetRandom().Value;
                    characterIds.Add(new CharacterId(linkedCharacters[i], level));
                }
                TeamInfoTemplate teamTemplateBattle = BattleController.CreateEnemies(characterIds);
                // The result goes through UpdateBattle, which falls back to NONE when no enemies
                // were created.
                return UpdateBattleWithEnemies(tile, teamTemplateBattle, null);
            case ERogueLikeTileType.BOSS:
                // Boss content comes from the difficulty's boss id, placeholder subtype and enemy
                // ids rather than from the location settings.
                TeamInfoTemplate teamTemplateBoss = BattleController.CreateBossWithEnemies(locationEntity.Id, difficulty.bossId, difficulty.bossPlaceholderSubtype, difficulty.enemyIds);
                return UpdateBattleWithBoss(tile, teamTemplateBoss, null);
            case ERogueLikeTileType.CHEST:
                List<ChestWeightElement> weights = GameDictionaries.GetLocationSettingsChestWeights(locationEntity.Id);
                ChestInfo items = BattleController.CreateItems(weights);
                // The chest case builds items from the weights and returns true without checking
                // what was built.
                tile.chest.Update(items);
                tile.type = type;
                return true;
            case ERogueLikeTileType.RANDOM_EVENT:
                List<int> randomEvents = GameDictionaries.GetLocationSettings(ELocationSettingsType.RANDOM_EVENTS, locationEntity.Id);
                // The random event, trap, altar and fountain cases each pick one id at random from
                // their settings list. Their Update method checks that id and sets NONE if no
                // entity matches.
                int randomEventId = randomEvents.Random();
                return UpdateRandomEvent(tile, randomEventId);
            case ERogueLikeTileType.TRAP:
                List<int> traps = GameDictionaries.GetLocationSettings(ELocationSettingsType.TRAPS, locationEntity.Id);
                int trapId = traps.Random();
                return UpdateTrap(tile, trapId);
            case ERogueLikeTileType.ALTAR:
                List<int> altars = GameDictionaries.GetLocationSettings(ELocationSettingsType.ALTARS, locationEntity.Id);
                int altarId = altars.Random();
                return UpdateAltar(tile, altarId);
            case ERogueLikeTileType.FOUNTAIN:
                List<int> fountains = GameDictionaries.GetLocationSettings(ELocationSettingsType.FOUNTAINS, locationEntity.Id);
                int fountainId = fountains.Random();
                return UpdateFountain(tile, fountainId);
            case ERogueLikeTileType.SHOP:
                // A random delayed event of the location supplies the shop id through its EventId.
                LocationDelayedEventElement elementDE = locationEntity.DelayedEvents.Random();
                return UpdateShop(tile, elementDE.EventId);
            case ERogueLikeTileType.TELEPORT:
            // These types carry no content; only the type is stored.
            case ERogueLikeTileType.CAMP:
                tile.type = type;
                return true;
        }
        // Both NONE and any type without a case end up as NONE and return false; only the second
        // is logged.
        if (type != ERogueLikeTileType.NONE)
        {
            logger.Error($"UpdateTileInternal: unsupported type {type}, we make it {ERogueLikeTileType.NONE} now");
        }
        tile.type = ERogueLikeTileType.NONE;
        return false;
    }

    public bool UpdateBattleWithEnemies(RogueLikeTile tile, TeamInfoTemplate template, OverrideRewardsInfo overrideRewards)
    {
        return UpdateTileAndVisual(tile, () =>
        {
            return UpdateBattleWithEnemies(tile.info, template, overrideRewards);
        });
    }

    public bool UpdateBattleWithEnemies(RogueLikeTileInfo tile, TeamInfoTemplate template, OverrideRewardsInfo overrideRewards)
    {
        return UpdateBattle(false, tile, template, overrideRewards);
    }

    public bool UpdateBattleWithBoss(RogueLikeTileInfo tile, TeamInfoTemplate template, OverrideRewardsInfo overrideRewards)
    {
        return UpdateBattle(true, tile, template, overrideRewards);
    }

    /// <summary>
    /// Succeeds only when the template has at least one id. isBoss chooses between BOSS and BATTLE.
    /// </summary>
    private bool UpdateBattle(bool isBoss, RogueLikeTileInfo tile, TeamInfoTemplate template, OverrideRewardsInfo overrideRewards)
    {
        if (template.ids.Count > 0)
        {
            tile.battle.Update(template, overrideRewards);
            tile.type = isBoss ? ERogueLikeTileType.BOSS : ERogueLikeTileType.BATTLE;
            return true;
        }
        tile.type = ERogueLikeTileType.NONE;
        logger.Error($"UpdateTileInternal: empty enemy ids for battle. IsBoss={isBoss}");
        return false;
    }

    /// <summary>
    /// Same pattern as trap, altar and fountain: the id is valid only if an entity exists for it;
    /// otherwise the tile becomes NONE.
    /// </summary>
    public bool UpdateRandomEvent(RogueLikeTileInfo tile, int id)
    {
        LocationRandomEventEntity entity = GameDictionaries.GetEntityById<int, LocationRandomEventEntity>(id);
        if (entity != null)
        {
            tile.randomEvent.Update(entity.Id);
            tile.type = ERogueLikeTileType.RANDOM_EVENT;
            return true;
        }
        tile.type = ERogueLikeTileType.NONE;
        logger.Error($"UpdateTileInternal: can't find {TypeOf<LocationRandomEventEntity>.Name} with id={id} for tile {tile.x}:{tile.y}");
        return false;
    }

    public bool UpdateTrap(RogueLikeTileInfo tile, int id)
    {
        LocationTrapEntity entity = GameDictionaries.GetEntityById<int, LocationTrapEntity>(id);
        if (entity != null)
        {
            tile.trap.Update(entity.Id);
            tile.type = ERogueLikeTileType.TRAP;
            return true;
        }
        tile.type = ERogueLikeTileType.NONE;
        logger.Error($"UpdateTileInternal: can't find {TypeOf<LocationTrapEntity>.Name} with id={id} for tile {tile.x}:{tile.y}");
        return false;
    }

    public bool UpdateAltar(RogueLikeTileInfo tile, int id)
    {
        LocationAltarEntity entity = GameDictionaries.GetEntityById<int, LocationAltarEntity>(id);
        if (entity != null)
        {
            tile.altar.Update(entity.Id);
            tile.type = ERogueLikeTileType.ALTAR;
            return true;
        }
        tile.type = ERogueLikeTileType.NONE;
        logger.Error($"UpdateTileInternal: can't find {TypeOf<LocationAltarEntity>.Name} with id={id} for tile {tile.x}:{tile.y}");
        return false;
    }

    public bool UpdateFountain(RogueLikeTileInfo tile, int id)
    {
        LocationFountainEntity entity = GameDictionaries.GetEntityById<int, LocationFountainEntity>(id);
        if (entity != null)
        {
            tile.fountain.Update(entity.Id);
            tile.type = ERogueLikeTileType.FOUNTAIN;
            return true;
        }
        tile.type = ERogueLikeTileType.NONE;
        logger.Error($"UpdateTileInternal: can't find {TypeOf<LocationFountainEntity>.Name} with id={id} for tile {tile.x}:{tile.y}");
        return false;
    }

    public bool UpdateShop(RogueLikeTile tile, int id)
    {
        return UpdateTileAndVisual(tile, () =>
       {
           return UpdateShop(tile.info, id);
       });
    }

    public bool UpdateShop(RogueLikeTileInfo tile, int id)
    {
        LocationShopEntity entity = GameDictionaries.GetEntityById<int, LocationShopEntity>(id);
        if (entity != null)
        {
            // Each tier draws its own item count from the built-in gameplay settings.
            ShopInfo shopTier1 = BattleController.CreateShop(entity.Tier1, BuiltinSettingsController.GameplayShopTier1ItemAmount);
            ShopInfo shopTier2 = BattleController.CreateShop(entity.Tier2, BuiltinSettingsController.GameplayShopTier2ItemAmount);
            tile.shop.Update(entity.Id, shopTier1, shopTier2);
            tile.type = ERogueLikeTileType.SHOP;
            return true;
        }
        tile.type = ERogueLikeTileType.NONE;
        logger.Error($"UpdateTileInternal: can't find {TypeOf<LocationShopEntity>.Name} with id={id} for tile {tile.x}:{tile.y}");
        return false;
    }
}
