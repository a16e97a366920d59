// The host's part: the loader creates the three plug-ins once per run, since Harmony's patches are global,
// and the game builds the visuals that its calls hand to them.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    static Host()
    {
        new GameObject("PaddedCamo").AddComponent<PaddedCamo>();
        new GameObject("AshReskin").AddComponent<AshReskin>();
        new GameObject("BlackPlateFlecktarn").AddComponent<BlackPlateFlecktarn>();
    }

    // A material as the game holds it: the finishes' three floats and a detail keyword.
    public static Material Material(string name)
    {
        var material = new Material(name);
        foreach (string property in new[] { "_SpecBoost", "_GlossMin", "_SmoothMin" }) material.SetFloat(property, 1);
        material.EnableKeyword("_DETAIL");
        return material;
    }

    // A visual that wakes with one child renderer holding the material; its ItemID is set after it wakes.
    public static T Visual<T>(string name, Material material, int itemId = 0) where T : ItemVisual, new()
    {
        var root = new GameObject(name);
        var mesh = new GameObject("mesh");
        mesh.transform.SetParent(root.transform);
        mesh.AddComponent<Renderer>().sharedMaterials = new[] { material };
        var visual = root.AddComponent<T>();
        visual.ItemID = itemId;
        return visual;
    }

    // Equips such armour, as the game does, and tells whether its material was swapped.
    public static bool Equipped(string name, string material, int itemId)
    {
        var source = Material(material);
        var armour = Visual<ArmorVisuals>(name, source, itemId);
        new CharacterVisuals().EquipVisuals(EquipmentSlot.EquipmentSlotIDs.Head, armour);
        return MaterialOf(armour) != source;
    }

    public static Material MaterialOf(ItemVisual visual) => visual.GetComponentsInChildren<Renderer>(true)[0].sharedMaterials[0];

    public static ItemVisual Retrieve(string path, Item item) => path switch
    {
        "GetVisuals" => ItemManager.GetVisuals(item),
        "GetSpecialVisuals" => ItemManager.GetSpecialVisuals(item),
        "InstantiateVisuals" => ItemManager.InstantiateVisuals(item).GetComponent<ItemVisual>(),
        _ => ItemManager.InstantiateSpecialVisuals(item).GetComponent<ItemVisual>(),
    };

    // A texture read from the plug-in's own 1x1 resource, not the 2x2 one it was made as.
    public static void AssertLoaded(Texture texture, string name, bool sRGB)
    {
        var loaded = Assert.IsType<Texture2D>(texture);
        Assert.Equal((name, sRGB, 1, 1), (loaded.name, loaded.isDataSRGB, loaded.width, loaded.height));
    }
}
