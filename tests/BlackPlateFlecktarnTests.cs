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
