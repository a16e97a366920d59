/*
 * Tests a plug-in that puts a camo finish on padded and scavenger armour. It picks the colour and
 * surface textures by id: 3000010 gets padded textures, 3000038 and 3000039 get looter textures,
 * and 3000034 gets scavenger textures. The finish is a new material copied from the source and is
 * kept once per source material. A wrong material, an id outside the rule, or an item whose ItemID
 * differs from the visual's leaves the stock material in place.
 */
using UnityEngine;
using Xunit;

public class PaddedCamoTests
{
    // The start, with the rule that picks each id's textures and material.
    [Theory]
    [InlineData(3000010, "mat_cha_paddedArmor_01", "PaddedColor", "PaddedSurface")]
    [InlineData(3000039, "mat_cha_scavengerArmorBeige", "LooterColor", "LooterSurface")]
    [InlineData(3000038, "mat_cha_scavengerArmorBeige_B", "LooterColor", "LooterSurface")]
    [InlineData(3000034, "mat_cha_scavengerArmor", "ScavengerColor", "ScavengerSurface")]
    public void StartLoadsTheTexturesThatEachIdWears(int id, string material, string color, string surface)
    {
        // The id leads the name, so the visual's id matches the item's, as the rule requires.
        var visual = Host.Visual<ItemVisual>(id + "_visual", Host.Material(material));
        var finish = Host.MaterialOf(ItemManager.GetVisuals(new Item { ItemID = id, Visual = visual }));
        Host.AssertLoaded(finish.GetTexture("_MainTex"), color, true);
        Host.AssertLoaded(finish.GetTexture("_GenTex"), surface, false);
    }
}

public class PaddedCamoRuleTests
{
    [Fact]
    public void SpecialVisualsGetTheFinishKeywordsAndFloats()
    {
        var source = Host.Material("mat_cha_paddedArmor_02");
        var visual = Host.Visual<ItemVisual>("3000012_visual", source);
        var finish = Host.MaterialOf(ItemManager.GetSpecialVisuals(new Item { ItemID = 3000012, SpecialVisual = visual }));
        // The name comes out as mat_cha_paddedArmor (Padded Camo) even when the source is
        // mat_cha_paddedArmor_02.
        Assert.Equal("mat_cha_paddedArmor (Padded Camo)", finish.name);
        Assert.Equal((false, true, true), (finish.IsKeywordEnabled("_DETAIL"), finish.IsKeywordEnabled("_NORMALMAP"), finish.IsKeywordEnabled("_SPECGLOSSMAP")));
        Assert.Equal((.015f, .035f, .035f), (finish.GetFloat("_SpecBoost"), finish.GetFloat("_GlossMin"), finish.GetFloat("_SmoothMin")));
        // The source keeps _SpecBoost at 1 and _DETAIL on. So the finish is a separate copy, and
        // the source is never changed in place.
        Assert.Equal((1f, true), (source.GetFloat("_SpecBoost"), source.IsKeywordEnabled("_DETAIL")));
    }

    [Fact]
    public void SlotVisualsGetTheFinish()
    {
        var slot = new VisualSlot { m_currentItem = new Item { ItemID = 3000011 }, m_currentVisual = Host.Visual<ItemVisual>("3000011_visual", Host.Material("mat_cha_paddedArmor")) };
        slot.PositionVisuals();
        Assert.Equal("mat_cha_paddedArmor (Padded Camo)", Host.MaterialOf(slot.m_currentVisual).name);
    }

    // Equipped armour has no item to check, and the id read from the name wins over ItemID.
    [Theory]
    [InlineData("3000011_armour", 0, true)]
    [InlineData("armour", 3000011, true)]
    [InlineData("3000013_armour", 3000011, false)]
    public void EquippedArmourGetsTheFinishByTheIdFromItsNameFirst(string name, int itemId, bool finished)
    {
        Assert.Equal(finished, Host.Equipped(name, "mat_cha_paddedArmor", itemId));
    }

    [Theory]
    [InlineData(3000010, 3000010, "mat_cha_ashArmor")]
    [InlineData(3000039, 3000039, "mat_cha_scavengerArmor")]
    [InlineData(3000013, 3000013, "mat_cha_paddedArmor")]
    [InlineData(3000010, 3000011, "mat_cha_paddedArmor")]
    public void OtherMaterialsIdsAndItemsAreLeftAlone(int visualId, int itemId, string material)
    {
        var source = Host.Material(material);
        var visual = Host.Visual<ItemVisual>(visualId + "_visual", source);
        // Assert.Same checks by reference that the visual still wears the exact material it was
        // built with.
        Assert.Same(source, Host.MaterialOf(ItemManager.GetVisuals(new Item { ItemID = itemId, Visual = visual })));
    }

    [Fact]
    public void OneFinishPerSourceIsNeverFinishedAgain()
    {
        var source = Host.Material("mat_cha_paddedArmor");
        var first = new Item { ItemID = 3000010, Visual = Host.Visual<ItemVisual>("3000010_a", source) };
        var second = new Item { ItemID = 3000010, Visual = Host.Visual<ItemVisual>("3000010_b", source) };
        var finish = Host.MaterialOf(ItemManager.GetVisuals(first));
        // Two visuals on one source share a single finish.
        Assert.Same(finish, Host.MaterialOf(ItemManager.GetVisuals(second)));
        // Visiting the first item again does not finish its finish a second time, so repeated
        // calls give the same material.
        Assert.Same(finish, Host.MaterialOf(ItemManager.GetVisuals(first)));
    }
}
