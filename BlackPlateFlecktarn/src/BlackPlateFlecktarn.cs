/*
 * Loads an embedded image into a texture when the plugin starts, then uses Harmony to add code
 * after two game methods: item visual wake-up and armor equipping. Both run the same check: for
 * the item with the chest id, renderer materials named after the donor are swapped for copies that
 * use that texture. The copies are cached per stock material in a shared dictionary, so each donor
 * material is cloned only once. The texture is loaded before the patches are applied, so it is
 * ready by the time either one runs.
 */
using System.Collections.Generic;
using System.IO;
using BepInEx;
using HarmonyLib;
using UnityEngine;

[BepInPlugin(PluginId, "Black Plate Flecktarn", "1.0.1")]
public sealed class BlackPlateFlecktarn : BaseUnityPlugin
{
    private const string PluginId = "ralnelin.blackplateflecktarn";
    private const int ChestId = 3100093;
    private const string Donor = "mat_cha_crimsonPlateArmorSimple";
    private static readonly Dictionary<Material, Material> Finishes =
        new Dictionary<Material, Material>();
    private static Texture2D albedo;

    private void Awake()
    {
        albedo = new Texture2D(2, 2, TextureFormat.RGBA32, true) {
            name = "Black Plate Flecktarn",
            anisoLevel = 4
        };
        using (var stream =
            typeof(BlackPlateFlecktarn).Assembly.GetManifestResourceStream("FlecktarnAlbedo"))
        using (var memory = new MemoryStream())
        {
            stream.CopyTo(memory);
            // LoadImage resizes the 2x2 placeholder to the image's own size; the true argument
            // drops its CPU-side copy after upload.
            if (!ImageConversion.LoadImage(albedo, memory.ToArray(), true))
                throw new InvalidDataException("FlecktarnAlbedo");
        }

        var harmony = new Harmony(PluginId);
        harmony.Patch(
            AccessTools.Method(typeof(ItemVisual), "Awake", System.Type.EmptyTypes),
            postfix: new HarmonyMethod(
                typeof(BlackPlateFlecktarn),
                nameof(AfterVisualAwake)));
        harmony.Patch(
            AccessTools.Method(
                typeof(CharacterVisuals),
                "EquipVisuals",
                new[] { typeof(EquipmentSlot.EquipmentSlotIDs), typeof(ArmorVisuals) }),
            postfix: new HarmonyMethod(
                typeof(BlackPlateFlecktarn),
                nameof(AfterArmorEquipped)) { priority = Priority.Last });
    }

    private static void AfterArmorEquipped(ArmorVisuals __1)
    {
        // Harmony binds __1 to the second argument, the ArmorVisuals; Unity's bool check skips
        // null or destroyed objects.
        if (__1) AfterVisualAwake(__1);
    }

    private static void AfterVisualAwake(ItemVisual __instance)
    {
        int id = __instance.GetItemIDFromName();
        // The item id from the visual's name is preferred; a value of zero or less falls back to
        // ItemID.
        if (id <= 0) id = __instance.ItemID;
        if (id != ChestId) return;

        foreach (var renderer in
            __instance.GetComponentsInChildren<Renderer>(true))
        {
            var materials = renderer.sharedMaterials;
            bool changed = false;
            for (int i = 0; i < materials.Length; i++)
            {
                var stock = materials[i];
                // Unity appends " (Instance)" to per-renderer copies, so both names count as the
                // donor.
                if (!stock || stock.name != Donor
                    && stock.name != Donor + " (Instance)")
                    continue;
                if (!Finishes.TryGetValue(stock, out var material))
                {
                    material = new Material(stock) {
                        name = "Black Plate Flecktarn chest"
                    };
                    material.SetTexture("_MainTex", albedo);
                    Finishes.Add(stock, material);
                }
                materials[i] = material;
                changed = true;
            }
            // The sharedMaterials getter returns a copy of the array, so the edits only take
            // effect when it is assigned back.
            if (changed) renderer.sharedMaterials = materials;
        }
    }
}
