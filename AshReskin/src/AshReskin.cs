/*
 * Reskins one armor set and makes one helmet block poison. Awake loads two embedded textures, then
 * patches item-visual creation and lookup, armor equipping, the item Description getter and two
 * status-effect methods. Visuals whose item ID is in range get their matching armor materials
 * swapped for retextured copies, which are cached per source material in a shared static
 * dictionary. The status prefixes refuse poison effects while the helmet with MaskId sits in the
 * head slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx;
using HarmonyLib;
using UnityEngine;

[BepInPlugin("ralnelin.ashreskin", "Ash Set Reskin", "1.0.5")]
public sealed class AshReskin : BaseUnityPlugin
{
    const int MaskId = 3000221;
    /// <summary>
    /// Keyed by the game's original material, so every visual using that material shares one copy;
    /// entries are never removed.
    /// </summary>
    static readonly Dictionary<Material, Material> Finishes = new Dictionary<Material, Material>();
    static Texture2D albedo, surface;

    void Awake()
    {
        // Textures must be loaded before patching, since ApplyFinish assigns them. The albedo is
        // sampled as sRGB, the surface map as linear data.
        albedo = Load("AshAlbedo", false); surface = Load("AshSurface", true); var h = new Harmony("ralnelin.ashreskin");
        foreach (string m in new[] { "InstantiateVisuals", "InstantiateSpecialVisuals" })
            h.Patch(AccessTools.Method(typeof(ItemManager), m, new[] { typeof(Item) }), postfix: new HarmonyMethod(typeof(AshReskin), nameof(FinishInstance)));
        foreach (string m in new[] { "GetVisuals", "GetSpecialVisuals" })
            h.Patch(AccessTools.Method(typeof(ItemManager), m, new[] { typeof(Item) }), postfix: new HarmonyMethod(typeof(AshReskin), nameof(FinishRetrievedVisual)));
        // Priority.Last orders this postfix after other postfixes on EquipVisuals.
        h.Patch(AccessTools.Method(typeof(CharacterVisuals), "EquipVisuals", new[] { typeof(EquipmentSlot.EquipmentSlotIDs), typeof(ArmorVisuals) }),
            postfix: new HarmonyMethod(typeof(AshReskin), nameof(FinishEquippedVisual)) { priority = Priority.Last });
        h.Patch(AccessTools.PropertyGetter(typeof(Item), "Description"), postfix: new HarmonyMethod(typeof(AshReskin), nameof(DescribeMask)));
        // Returning false from AllowPoison skips the original method, so no build-up or effect is
        // added.
        h.Patch(AccessTools.Method(typeof(StatusEffectManager), "AddStatusEffectBuildUp", new[] { typeof(StatusEffect), typeof(float), typeof(Character) }),
            prefix: new HarmonyMethod(typeof(AshReskin), nameof(AllowPoison)));
        h.Patch(AccessTools.Method(typeof(StatusEffectManager), "AddStatusEffect", new[] { typeof(StatusEffect), typeof(Character), typeof(string[]) }),
            prefix: new HarmonyMethod(typeof(AshReskin), nameof(AllowPoison)));
    }
    static Texture2D Load(string name, bool linear)
    {
        // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
        var t = new Texture2D(2, 2, TextureFormat.RGBA32, true, linear) { name = name, anisoLevel = 4 };
        using (var s = typeof(AshReskin).Assembly.GetManifestResourceStream(name))
        using (var m = new MemoryStream())
        {
            s.CopyTo(m);
            // Passing true frees the CPU-side pixel copy after upload, so scripts cannot read the
            // texture back.
            if (!t.LoadImage(m.ToArray(), true)) throw new InvalidDataException(name);
        }
        return t;
    }
    /// <summary>
    /// Harmony binds __0 to the first argument and __result to the return value.
    /// </summary>
    static void FinishInstance(Item __0, Transform __result)
    {
        if (__result) FinishRetrievedVisual(__0, __result.GetComponent<ItemVisual>());
    }
    static void FinishRetrievedVisual(Item __0, ItemVisual __result)
    {
        if (__0) ApplyFinish(__result, __0.ItemID);
    }
    /// <summary>
    /// __1 is EquipVisuals' second argument, the ArmorVisuals being equipped.
    /// </summary>
    static void FinishEquippedVisual(ArmorVisuals __1)
    {
        if (!__1) return;
        // Prefers the ID derived from the visual's name, falling back to ItemID when that yields
        // zero or less.
        int id = __1.GetItemIDFromName();
        ApplyFinish(__1, id > 0 ? id : __1.ItemID);
    }
    static void ApplyFinish(ItemVisual visual, int id)
    {
        // Only item IDs 3000220 through 3000222 are reskinned.
        if (!visual || id < 3000220 || id > 3000222) return;
        foreach (var r in visual.GetComponentsInChildren<Renderer>(true))
        {
            // The array is edited locally and written back only when a slot changed.
            var mats = r.sharedMaterials; bool changed = false;
            for (int i = 0; i < mats.Length; i++)
            {
                var m = mats[i];
                // The copies are renamed, so they never match this prefix and are not re-copied
                // when the visual is processed again.
                if (m && m.name.StartsWith("mat_cha_ashArmor", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Finishes.TryGetValue(m, out var f))
                    {
                        // The clone keeps the original shader and settings; only the listed
                        // textures, keywords and floats are overridden.
                        f = new Material(m) { name = "Ash blackened plate and camouflage" }; f.SetTexture("_MainTex", albedo); f.SetTexture("_GenTex", surface);
                        foreach (string k in new[] { "_DETAIL", "_DETAIL_ALBEDO", "_DETAIL_MASK", "_DETAIL_MULX2", "_DETAIL_TEXTURED", "_SPEC_COLOR" }) f.DisableKeyword(k);
                        f.EnableKeyword("_NORMALMAP"); f.EnableKeyword("_SPECGLOSSMAP"); f.SetFloat("_SpecBoost", .015f); f.SetFloat("_GlossMin", .035f);
                        // _SmoothMin is set only when the shader declares it.
                        if (f.HasProperty("_SmoothMin")) f.SetFloat("_SmoothMin", .035f); Finishes.Add(m, f);
                    }
                    mats[i] = f; changed = true;
                }
            }
            if (changed) r.sharedMaterials = mats;
        }
    }
    static void DescribeMask(Item __instance, ref string __result)
    {
        // Appends on every getter call, after the game builds its text.
        if (__instance.ItemID == MaskId)
            __result += "\nGrants poison immunity while equipped, including Hallowed Marsh water.";
    }
    static bool AllowPoison(StatusEffect __0, Character ___m_character)
    {
        // When any piece is missing, the effect is allowed through.
        if (__0 == null || ___m_character == null || !___m_character.Inventory || !___m_character.Inventory.Equipment) return true;
        var head = ___m_character.Inventory.Equipment.GetEquippedItem(EquipmentSlot.EquipmentSlotIDs.Head);
        if (!head || head.ItemID != MaskId) return true;
        // The effect is blocked if any of its three names matches.
        return !IsPoison(__0.IdentifierName) && !IsPoison(__0.StatusName) && !IsPoison(__0.NameLocKey);
    }
    static bool IsPoison(string name)
    {
        if (string.IsNullOrEmpty(name)) return false;
        // Spaces, underscores and hyphens are stripped and case folded, so "Hallowed_Marsh
        // Poison-Lvl1" becomes "hallowedmarshpoisonlvl1".
        switch (name.Replace(" ", "").Replace("_", "").Replace("-", "").ToLowerInvariant())
        {
            case "statuseffectpoisonedhexname": case "statuseffectpoisonedhex2name": case "statuseffectfoodpoisonedhexname": case "statuseffectfoodpoisonedhex2name":
            case "foodpoisoned": case "hallowedmarshpoisonlvl1": case "hallowedmarshpoisonlvl2": case "statuseffecthallowedmarshpoisonlvl1name":
            case "statuseffecthallowedmarshpoisonlvl2name": case "poison": case "poisoned": case "poison2": case "poison3":
            case "extremepoison": case "poisonextreme": case "strongpoison": case "poisonstrong":
                return true;
            default: return false;
        }
    }
}
