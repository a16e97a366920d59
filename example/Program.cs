// Plays the loader's part (it creates the three plug-ins) and the game's part for one item.
using System;
using System.Linq;
using UnityEngine;

// The first argument must parse as the item id, and a material name must follow it. Any further
// arguments are status effect names.
if (args.Length < 2 || !int.TryParse(args[0], out int id))
{
    Console.Error.WriteLine("usage: dotnet run --project example -- ID MATERIAL [EFFECT...]");
    return 1;
}
// AddComponent runs each plug-in's Awake at once, so all three are in place before the first item
// visual is made below.
new GameObject("PaddedCamo").AddComponent<PaddedCamo>();
new GameObject("AshReskin").AddComponent<AshReskin>();
new GameObject("BlackPlateFlecktarn").AddComponent<BlackPlateFlecktarn>();

// A fresh visual named after the item, with one child renderer holding one material.
T Visual<T>() where T : ItemVisual, new()
{
    var material = new Material(args[1]);
    // These are stock values that a finish can visibly change. The padded tests expect the finish
    // to turn _DETAIL off, while the source keeps _SpecBoost at 1.
    material.SetFloat("_SpecBoost", 1); material.SetFloat("_GlossMin", 1); material.EnableKeyword("_DETAIL");
    // The name starts with the id, so GetItemIDFromName reads the same number that ItemID holds.
    var root = new GameObject(id + "_visual");
    var mesh = new GameObject("mesh");
    mesh.transform.SetParent(root.transform);
    mesh.AddComponent<Renderer>().sharedMaterials = new[] { material };
    var visual = root.AddComponent<T>();
    visual.ItemID = id;
    return visual;
}
void Show(string path, ItemVisual visual)
{
    // The root holds no Renderer, so index 0 is the one on the child mesh. A texture that was
    // never set prints as none.
    var material = visual.GetComponentsInChildren<Renderer>(true)[0].sharedMaterials[0];
    Console.WriteLine($"{path}: {material.name}; _MainTex {material.GetTexture("_MainTex")?.name ?? "none"}; _GenTex {material.GetTexture("_GenTex")?.name ?? "none"}");
}

var item = new Item { ItemID = id, Description = $"Item {id}." };
// Each path gets a fresh visual and material, so no line shows a finish that an earlier path left
// behind.
item.Visual = Visual<ItemVisual>(); Show("GetVisuals", ItemManager.GetVisuals(item));
item.SpecialVisual = Visual<ItemVisual>(); Show("GetSpecialVisuals", ItemManager.GetSpecialVisuals(item));
item.Visual = Visual<ItemVisual>(); Show("InstantiateVisuals", ItemManager.InstantiateVisuals(item).GetComponent<ItemVisual>());
item.SpecialVisual = Visual<ItemVisual>(); Show("InstantiateSpecialVisuals", ItemManager.InstantiateSpecialVisuals(item).GetComponent<ItemVisual>());
// The slot's item and visual carry the same id, as the padded tests need for a slot to be
// finished.
var slot = new VisualSlot { m_currentItem = item, m_currentVisual = Visual<ItemVisual>() };
slot.PositionVisuals(); Show("PositionVisuals", slot.m_currentVisual);
var armor = Visual<ArmorVisuals>();
new CharacterVisuals().EquipVisuals(EquipmentSlot.EquipmentSlotIDs.Head, armor); Show("EquipVisuals", armor);
Console.WriteLine("Description: " + item.Description);

// The item goes on the head slot. That is where the Ash tests show mask 3000221 refusing poison.
var character = new Character { Inventory = new CharacterInventory { Equipment = new CharacterEquipment() } };
character.Inventory.Equipment.Equipped[EquipmentSlot.EquipmentSlotIDs.Head] = item;
var effects = new StatusEffectManager(character);
foreach (string name in args.Skip(2))
{
    var effect = new StatusEffect { IdentifierName = name };
    effects.AddStatusEffectBuildUp(effect, 10, character);
    effects.AddStatusEffect(effect, character, new string[0]);
    // Each name gets its own StatusEffect, so both lookups see only this effect.
    Console.WriteLine($"{name}: build-up {(effects.BuildUp.ContainsKey(effect) ? "taken" : "refused")}, effect {(effects.Active.Contains(effect) ? "taken" : "refused")}");
}
return 0;
