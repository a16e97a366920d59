using UnityEngine;
using Xunit;

public class PaddedCamoTests
{
    // Job 1, with the rule that picks each id's textures and material.
    [Theory]
    [InlineData(3000010, "mat_cha_paddedArmor_01", "PaddedColor", "PaddedSurface")]
    [InlineData(3000039, "mat_cha_scavengerArmorBeige", "LooterColor", "LooterSurface")]
    [InlineData(3000038, "mat_cha_scavengerArmorBeige_B", "LooterColor", "LooterSurface")]
    [InlineData(3000034, "mat_cha_scavengerArmor", "ScavengerColor", "ScavengerSurface")]
    public void StartLoadsTheTexturesThatEachIdWears(int id, string material, string color, string surface)
    {
        var visual = Host.Visual<ItemVisual>(id + "_visual", Host.Material(material));
        var finish = Host.MaterialOf(ItemManager.GetVisuals(new Item { ItemID = id, Visual = visual }));
        Host.AssertLoaded(finish.GetTexture("_MainTex"), color, true);
        Host.AssertLoaded(finish.GetTexture("_GenTex"), surface, false);
    }
}
