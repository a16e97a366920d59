using UnityEngine;
using Xunit;

public class AshReskinTests
{
    [Fact]
    public void StartLoadsTheTexturesThatInstantiatedVisualsWear()
    {
        var visual = Host.Visual<ItemVisual>("3000221_mask", Host.Material("mat_cha_ashArmor_mask"));
        var finish = Host.MaterialOf(ItemManager.InstantiateVisuals(new Item { ItemID = 3000221, Visual = visual }).GetComponent<ItemVisual>());
        Assert.Equal("Ash blackened plate and camouflage", finish.name);
        Host.AssertLoaded(finish.GetTexture("_MainTex"), "AshAlbedo", true);
        Host.AssertLoaded(finish.GetTexture("_GenTex"), "AshSurface", false);
    }
}
