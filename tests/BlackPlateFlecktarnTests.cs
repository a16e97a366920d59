/*
 * Tests a plug-in that gives chest 3100093 a Black Plate Flecktarn material in place of its stock
 * mat_cha_crimsonPlateArmorSimple. The swap happens when the visual wakes, or when armour is
 * equipped. Visuals on one stock material share a single copy.
 */
using UnityEngine;
using Xunit;

public class BlackPlateFlecktarnTests
{
    [Fact]
    public void StartLoadsTheAlbedoThatAWakingChestWears()
    {
        var finish = Host.MaterialOf(Host.Visual<ItemVisual>("3100093_chest", Host.Material("mat_cha_crimsonPlateArmorSimple")));
        Assert.Equal("Black Plate Flecktarn chest", finish.name);
        Host.AssertLoaded(finish.GetTexture("_MainTex"), "Black Plate Flecktarn", true);
    }
}

public class BlackPlateFlecktarnRuleTests
{
    /// <summary>
    /// A trailing (Instance) on the material name still matches. A different base name or another
    /// id does not.
    /// </summary>
    [Theory]
    [InlineData("3100093_chest", "mat_cha_crimsonPlateArmorSimple (Instance)", true)]
    [InlineData("3100093_chest", "mat_cha_crimsonPlateArmor", false)]
    [InlineData("3100094_chest", "mat_cha_crimsonPlateArmorSimple", false)]
    public void AWakingVisualSwapsJustTheChestsStockMaterial(string name, string material, bool swapped)
    {
        var source = Host.Material(material);
        Assert.Equal(swapped, Host.MaterialOf(Host.Visual<ItemVisual>(name, source)) != source);
    }

    // The armour's name holds no id, so it wakes as it is and only equipping it swaps.
    [Fact]
    public void EquippedChestSharesTheOneCopyOfItsStockMaterial()
    {
        var stock = Host.Material("mat_cha_crimsonPlateArmorSimple");
        var armour = Host.Visual<ArmorVisuals>("chest", stock, 3100093);
        Assert.Same(stock, Host.MaterialOf(armour));
        new CharacterVisuals().EquipVisuals(EquipmentSlot.EquipmentSlotIDs.Head, armour);
        Assert.Equal("Black Plate Flecktarn chest", Host.MaterialOf(armour).name);
        // A chest that wakes later on the same stock material gets that very copy.
        Assert.Same(Host.MaterialOf(armour), Host.MaterialOf(Host.Visual<ItemVisual>("3100093_chest", stock)));
    }
}
