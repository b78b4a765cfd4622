/*
 * Wraps an inventory entry (ItemInfo) as a battle-usable object. The constructor looks up the
 * item's entity and, for usable items, fills an ItemScheme with one action task per element.
 * Targeting runs CanSelect, then Select, which puts the same-team placeholders allowed by the
 * entity's permission mask into possibleTargets and shows them through
 * BattleController.Placeholder. Use then checks the chosen target against that list, runs the
 * scheme on the acting character, and clears the list when the scheme finishes. Static helpers
 * build localized name, type and description text for item entities, sharing one StringBuilder.
 */
using UnityEngine;
using System;
using System.Text;

public class Item : ITargeting {
    /// <summary>
    /// Shared by ToLocalizedName and the one-argument ToLocalizedDescription. Each resets Length to
    /// 0 before appending, so text from an earlier call never leaks into the next.
    /// </summary>
    private static readonly StringBuilder isb = new StringBuilder();

    public Action onSelected;
    public Action onDeselected;
    public Action onError;

    public Item(ItemInfo itemInfo) {
        this.id = itemInfo.itemId;
        this.amount = itemInfo.amount;

        // A scheme is created for every item, but only usable items get tasks, so a non-usable
        // item carries an empty scheme.
        this.scheme = new ItemScheme(itemInfo.itemId);

        this.entity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
        if (this.entity is UsableItemEntity) {
            this.usableEntity = this.entity as UsableItemEntity;

            for (int i = 0; i < this.usableEntity.Elements.Length; i++) {
                var taskType = this.usableEntity.Elements[i];

                // Tasks are created with a null first argument. Use calls scheme.ChangeOwner with
                // the acting character before the scheme runs.
                var task = ActionScheme.Create(null, taskType);

                this.scheme.Add(task);
            }
        } else {
            // A null usableEntity is what makes isUsable false and CanSelect return
            // NOT_USABLE_ITEM.
            this.usableEntity = null;
        }
    }

    public int id { get; private set; }
    public uint amount { get; private set; }

    public BaseItemEntity entity { get; private set; }
    public UsableItemEntity usableEntity { get; private set; }

    public ItemScheme scheme { get; private set; }
    
    public bool isUsable => this.usableEntity != null;
    
    /// <summary>
    /// Usability is checked before amount, so a non-usable item with zero amount reports
    /// NOT_USABLE_ITEM rather than NOT_ENOUGH_ITEM_AMOUNT.
    /// </summary>
    public ETargetingError CanSelect() {
        if (!isUsable) {
            return ETargetingError.NOT_USABLE_ITEM;
        }

        if (isEmpty) {
            return ETargetingError.NOT_ENOUGH_ITEM_AMOUNT;
        }

        return ETargetingError.OK;
    }
    
    /// <summary>
    /// Filled by Select and read by Use, which only accepts a target whose placeholder is in it. It
    /// is cleared when a scheme finishes or by ClearPossibleTargets.
    /// </summary>
    public System.Collections.Generic.List<CharacterPlaceholder> PossibleTargets => possibleTargets;
    
    private System.Collections.Generic.List<CharacterPlaceholder> possibleTargets = new System.Collections.Generic.List<CharacterPlaceholder>();
    /// <summary>
    /// Reads TargetPermissionsMask from usableEntity, so isUsable must be true, which CanSelect
    /// checks. On success the targets are highlighted and onSelected fires. With no matching team
    /// member, onError fires, NO_AVAILABLE_TARGETS is returned and possibleTargets is left empty.
    /// </summary>
    public ETargetingError Select(Character character) {
        ECharacterPlaceholderSelection selection;
        
        if (GetTargetsByType(ref this.possibleTargets, character, this.usableEntity.TargetPermissionsMask, out selection)) {
            BattleController.Placeholder.Select(
                this.possibleTargets, 
                selection);

            if (this.onSelected != null) {
                this.onSelected();
            }

            return ETargetingError.OK;
        }

        if (this.onError != null) {
            this.onError();
        }
        
        return ETargetingError.NO_AVAILABLE_TARGETS;
    }

    public void Deselect() {
        BattleController.Placeholder.Deselect();
        
        if (this.onDeselected != null) {
            this.onDeselected();
        }
    }
    
    /// <summary>
    /// Returns false with no side effects when either character is null or the target was not
    /// offered by the last Select. Otherwise it starts the scheme and returns true right away,
    /// without waiting for the scheme to finish.
    /// </summary>
    public bool Use(Character character, Character target) {
        if (character == null) {
            return false;
        }

        if (target == null) {
            return false;
        }

        if (!this.possibleTargets.Contains(target.placeholder)) {
            return false;
        }
        
        // Deselect clears the highlighted placeholders and fires onDeselected, but leaves
        // possibleTargets intact for the next line.
        this.Deselect();
        
        // Copies the placeholder types into a new list, so clearing possibleTargets in the
        // completion callback does not change what the running scheme received.
        var availableTargets = GetAvailableTargets(possibleTargets);
        
        character.UseItem(this);
        character.StopActions();
        // Must come before RunScheme so the scheme's tasks run on behalf of this character.
        this.scheme.ChangeOwner(character);
        character.RunScheme(
            this.scheme, 
            character.placeholder.placeholderType,
            target.placeholder.placeholderType,
            availableTargets,
            () => {
               // In the completion callback the targets are cleared, so a later Use needs a fresh
               // Select.
               this.possibleTargets.Clear();
               
               character.EndActions();   
            });

        // The battle counter and gamer stats are incremented only when character.isGamer is true.
        if (character.isGamer) {
            BattleController.Counters.Increment(EBattleCounterType.ITEMS_USED);
            
            GamerController.gamer.statsInfo.BATTLE_ITEM_USED.Increment();
        }
        
        return true;
    }

    /// <summary>
    /// Null entries are skipped, so the result can be shorter than the input. For example, three
    /// placeholders with one null give two types.
    /// </summary>
    public System.Collections.Generic.List<ECharacterPlaceholderType> GetAvailableTargets(System.Collections.Generic.List<CharacterPlaceholder> possibleTargets) {
        var list = new System.Collections.Generic.List<ECharacterPlaceholderType>();
        for (int i = 0; i < possibleTargets.Count; i++) {
            if (possibleTargets[i] == null) {
                continue;
            }
            
            list.Add(possibleTargets[i].placeholderType);
        }

        return list;
    }
    
    public void ClearPossibleTargets() {
        this.possibleTargets.Clear();
    }
    

    public void DecreaseAmount() {
        this.amount--;
    }

    /// <summary>
    /// Becomes true once DecreaseAmount has lowered the amount to 0. CanSelect then reports
    /// NOT_ENOUGH_ITEM_AMOUNT.
    /// </summary>
    public bool isEmpty => this.amount == 0;

    /// <summary>
    /// Returns whether any target was found. The selection kind comes from the overload below.
    /// </summary>
    private bool GetTargetsByType(ref System.Collections.Generic.List<CharacterPlaceholder> results, Character character,
        int permissionsMask, out ECharacterPlaceholderSelection selection) {
        selection = GetTargetsByType(ref results, character, permissionsMask);
        
        return results.Count > 0;
    }

    /// <summary>
    /// Clears results first, so targets from an earlier call never survive. Only members of the
    /// character's own team are tested against the mask, and the selection returned is always ALLY.
    /// </summary>
    private ECharacterPlaceholderSelection GetTargetsByType(ref System.Collections.Generic.List<CharacterPlaceholder> results, Character character, int permissionsMask) {
        results.Clear();

        var team = character.team;
        for (int i = 0; i < team.members.Count; i++) {
            var member = team.members[i];
            if (TargetPermissions.CheckPermission(member, permissionsMask)) {
                results.Add(member.placeholder);    
            }
        }

        return ECharacterPlaceholderSelection.ALLY;
    }
    
    /// <summary>
    /// When the entity has a history key, the history text goes on its own line above the
    /// description, in size 16 grey italic. Without a key, only the description is returned.
    /// </summary>
    public static string ToLocalizedHistoryAndDescription(BaseItemEntity entity, ICharacter character) {
        string bufferString = String.Empty;

        if (!String.IsNullOrEmpty(entity.HistoryLocaleKey)) {
            bufferString += LocaleResources.GetStringByName(entity.HistoryLocaleKey).
                FontSize(16).
                FontStyle(FontStyle.Italic).
                Colorize(Color.grey);

            bufferString += Environment.NewLine;
        }

        bufferString += ToLocalizedDescription(entity, character);

        return bufferString;
    }

    /// <summary>
    /// Usable items get a description built with the character's parameters. Every other entity
    /// falls back to the one-argument overload, so character is only read for usable items.
    /// </summary>
    public static string ToLocalizedDescription(BaseItemEntity entity, ICharacter character) {
        if (entity is UsableItemEntity) {
            var usableEntity = entity as UsableItemEntity;
            
            return Ability.CreateLocalizedDescription(
                usableEntity.DescriptionLocaleKey, 
                usableEntity.Elements, 
                character.parameters);
        }

        return ToLocalizedDescription(entity);
    }

    /// <summary>
    /// A recipe is named as the localized recipe template, a space, and the name of the item its
    /// craft produces. For example, template "Recipe" and result "Sword" give "Recipe Sword". A
    /// missing craft or result entity returns a fixed error string instead.
    /// </summary>
    public static string ToLocalizedName(BaseItemEntity entity) {
        var sb = isb;
        
        sb.Length = 0;

        if (entity is CraftRecipeItemEntity) {
            var recipeEntity = entity as CraftRecipeItemEntity;
            
            var craftEntity = GameDictionaries.GetEntityById<int, CraftEntity>(recipeEntity.CraftId);
            
            if (craftEntity == null) {
                return "UNKNWON CRAFT ID";
            }

            var itemEntity = GameDictionaries.GetBaseItemEntityById(craftEntity.ResultItemId);
            if (itemEntity == null) {
                return "UNKNOWN CRAFT RESULT ITEM ID";
            }
            
            sb.Append(LocaleResources.GetStringByName("Items/Recipes/Template/Name"));
            sb.Append(' ');
            sb.Append(LocaleResources.GetStringByName(itemEntity.NameLocaleKey));

            return sb.ToString();
        } 
        
        return LocaleResources.GetStringByName(entity.NameLocaleKey);
    }
    
    /// <summary>
    /// Checked in the order recipe, fitting, usable; anything else gets the generic item type.
    /// </summary>
    public static string ToLocalizedType(BaseItemEntity entity) {
        if (entity is CraftRecipeItemEntity) {
            return LocaleResources.GetStringByName("ItemTypes/Recipe/Name");
        }
        
        if (entity is FittingItemEntity) {
            var fittingEntity = entity as FittingItemEntity;
            return fittingEntity.FittingSlot.ToLocalizedString();
        }
        
        if (entity is UsableItemEntity) {
            return LocaleResources.GetStringByName("ItemTypes/UsableItem/Name");
        }
        
        return LocaleResources.GetStringByName("ItemTypes/Item/Name");
    }

    /// <summary>
    /// Chooses the text by entity type in the order shown. An entity matching none of them gets
    /// "unsupported type" followed by its type name.
    /// </summary>
    public static string ToLocalizedDescription(BaseItemEntity entity) {
        var sb = isb;
        
        sb.Length = 0;

        if (entity is ItemEntity) {
            return !String.IsNullOrEmpty(entity.DescriptionLocaleKey) ? LocaleResources.GetStringByName(entity.DescriptionLocaleKey) : String.Empty;
        } 
        
        if (entity is UsableItemEntity) {
            var usableEntity = entity as UsableItemEntity;
            return Ability.CreateLocalizedDescription(
                usableEntity.DescriptionLocaleKey, 
                usableEntity.Elements);
        } 
        
        if (entity is FittingItemEntity) {
            var value = !String.IsNullOrEmpty(entity.DescriptionLocaleKey) ? LocaleResources.GetStringByName(entity.DescriptionLocaleKey) : String.Empty;
            
            var fittingEntity = entity as FittingItemEntity;
            // Each passive effect goes on its own line. A newline is added only when text already
            // exists, so with no description key and two effects the result is just the two effect
            // lines, with no leading blank line.
            for (int i = 0; i < fittingEntity.PassiveEffects.Length; i++) {
                if (!String.IsNullOrEmpty(value)) {
                    value += Environment.NewLine;
                }

                value += Ability.InjectPassiveCharacterParam(i, fittingEntity.PassiveEffects, null, true);
            }

            return value;
        }

        // Builds the template text and the result item's name in a highlight color. When the gamer
        // already knows the craft, a second line adds an already-known notice in another color.
        if (entity is CraftRecipeItemEntity) {
            var recipeEntity = entity as CraftRecipeItemEntity;
            
            var craftEntity = GameDictionaries.GetEntityById<int, CraftEntity>(recipeEntity.CraftId);
            
            if (craftEntity == null) {
                return "UNKNWON CRAFT ID";
            }

            var itemEntity = GameDictionaries.GetBaseItemEntityById(craftEntity.ResultItemId);
            if (itemEntity == null) {
                return "UNKNOWN CRAFT RESULT ITEM ID";
            }
            
            sb.Append(LocaleResources.GetStringByName("Items/Recipes/Template/Description"));
            sb.Append(' ');
            sb.Colorize("#FFBB00FF", (i) => {
                i.Append(LocaleResources.GetStringByName(itemEntity.NameLocaleKey));
            });

            var isKnown = GamerController.gamer.craftsInfo.IsCraftKnown(craftEntity.Id);
            if (isKnown) {
                sb.Append(Environment.NewLine);
                sb.Colorize("#FE541C", (i) => {
                    i.Append(LocaleResources.GetStringByName("Items/Recipes/Template/Alert/AlreadyKnown"));
                });
            }

            return sb.ToString();
        }

        return "unsupported type " + entity.GetType();
    }
}
