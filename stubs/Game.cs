// Stand-in for the game that the plug-ins patch: a plain version of just the members that they call.
// Every method that a plug-in patches is kept from inlining, so that its callers reach the patch.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Plain game classes whose methods do the least work possible. The four ItemManager getters return
/// the item's stored Visual or SpecialVisual, or that visual's transform. EquipVisuals stores the
/// visual under its slot. Build-up adds each value to the effect's running total, and
/// AddStatusEffect only records the effect as active.
/// </summary>
public class Item : Object
{
    public int ItemID;
    public ItemVisual Visual, SpecialVisual;
    public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; set; }
}

public class ItemVisual : MonoBehaviour
{
    public int ItemID;
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Awake() { }
    // The number that the GameObject's name starts with, else -1.
    public int GetItemIDFromName()
    {
        int digits = 0;
        while (digits < name.Length && char.IsAsciiDigit(name[digits])) digits++;
        return int.TryParse(name.Substring(0, digits), out int id) ? id : -1;
    }
}

public class ArmorVisuals : ItemVisual { }

public static class ItemManager
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ItemVisual GetVisuals(Item item) => item.Visual;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ItemVisual GetSpecialVisuals(Item item) => item.SpecialVisual;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Transform InstantiateVisuals(Item item) => item.Visual.transform;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Transform InstantiateSpecialVisuals(Item item) => item.SpecialVisual.transform;
}

public class VisualSlot
{
    public Item m_currentItem;
    public ItemVisual m_currentVisual;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PositionVisuals() { }
}

public class CharacterVisuals
{
    public readonly Dictionary<EquipmentSlot.EquipmentSlotIDs, ArmorVisuals> Visuals = new Dictionary<EquipmentSlot.EquipmentSlotIDs, ArmorVisuals>();
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EquipVisuals(EquipmentSlot.EquipmentSlotIDs slot, ArmorVisuals visuals) => Visuals[slot] = visuals;
}

public class EquipmentSlot
{
    public enum EquipmentSlotIDs { Head }
}

public class Character
{
    public CharacterInventory Inventory;
}

public class CharacterInventory : Object
{
    public CharacterEquipment Equipment;
}

public class CharacterEquipment : Object
{
    public readonly Dictionary<EquipmentSlot.EquipmentSlotIDs, Item> Equipped = new Dictionary<EquipmentSlot.EquipmentSlotIDs, Item>();
    public Item GetEquippedItem(EquipmentSlot.EquipmentSlotIDs slot) => Equipped.GetValueOrDefault(slot);
}

public class StatusEffect
{
    public string IdentifierName, StatusName, NameLocKey;
}

public class StatusEffectManager
{
    readonly Character m_character;
    public readonly Dictionary<StatusEffect, float> BuildUp = new Dictionary<StatusEffect, float>();
    public readonly HashSet<StatusEffect> Active = new HashSet<StatusEffect>();
    public StatusEffectManager(Character character) { m_character = character; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddStatusEffectBuildUp(StatusEffect effect, float value, Character source) => BuildUp[effect] = BuildUp.GetValueOrDefault(effect) + value;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddStatusEffect(StatusEffect effect, Character source, string[] arguments) => Active.Add(effect);
}
