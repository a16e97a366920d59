/*
 * Tests a plug-in that finishes the Ash armour set, ids 3000220 to 3000222 on mat_cha_ashArmor,
 * with blackened plate and camouflage textures. It also makes the mask, 3000221, shut out poison.
 * Each test builds a visual through Host, calls the game's own method, and reads the outcome off
 * the material the visual then wears. The effect tests read the StatusEffectManager's BuildUp and
 * Active sets instead.
 */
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

public class AshReskinRuleTests
{
    /// <summary>
    /// Ids 3000220 to 3000222 are finished on every path. Ids 3000219 and 3000223, just outside the
    /// set, keep the stock material.
    /// </summary>
    [Theory]
    [InlineData("InstantiateSpecialVisuals", 3000220, true)]
    [InlineData("GetVisuals", 3000222, true)]
    [InlineData("GetSpecialVisuals", 3000221, true)]
    [InlineData("InstantiateVisuals", 3000219, false)]
    [InlineData("GetVisuals", 3000223, false)]
    public void EveryVisualPathFinishesJustTheSet(string path, int id, bool finished)
    {
        var source = Host.Material("mat_cha_ashArmor");
        var visual = Host.Visual<ItemVisual>(id + "_visual", source);
        // Visual and SpecialVisual share one visual, so every path reads the same one. The
        // comparison is by reference: a finished visual wears a Material other than source.
        Assert.Equal(finished, Host.MaterialOf(Host.Retrieve(path, new Item { ItemID = id, Visual = visual, SpecialVisual = visual })) != source);
    }

    /// <summary>
    /// The id parsed from the name wins. 3000220_armour is finished with ItemID 0, while
    /// 3000219_armour stays stock even though its ItemID is 3000220.
    /// </summary>
    [Theory]
    [InlineData("3000220_armour", 0, true)]
    [InlineData("3000219_armour", 3000220, false)]
    public void EquippedArmourTakesTheIdFromItsNameFirst(string name, int itemId, bool finished)
    {
        Assert.Equal(finished, Host.Equipped(name, "mat_cha_ashArmor", itemId));
    }

    [Fact]
    public void OnlyTheMaskDescriptionGainsTheImmunityLine()
    {
        // The mask's description gains the immunity line after a newline.
        Assert.Equal("Mask.\nGrants poison immunity while equipped, including Hallowed Marsh water.", new Item { ItemID = 3000221, Description = "Mask." }.Description);
        // Helm 3000222 belongs to the set, yet its description is left as it is.
        Assert.Equal("Helm.", new Item { ItemID = 3000222, Description = "Helm." }.Description);
    }

    /// <summary>
    /// When inventory is false, Character.Inventory stays null, so there is no head item to read.
    /// The tuple reports whether the build-up was stored and whether the effect became active.
    /// </summary>
    static (bool buildUp, bool added) Apply(StatusEffect effect, Item head, bool inventory = true)
    {
        var character = new Character();
        if (inventory)
        {
            character.Inventory = new CharacterInventory { Equipment = new CharacterEquipment() };
            character.Inventory.Equipment.Equipped[EquipmentSlot.EquipmentSlotIDs.Head] = head;
        }
        var effects = new StatusEffectManager(character);
        effects.AddStatusEffectBuildUp(effect, 10, character);
        effects.AddStatusEffect(effect, character, new string[0]);
        return (effects.BuildUp.ContainsKey(effect), effects.Active.Contains(effect));
    }

    /// <summary>
    /// Each case sets only one of the three names, so any one of them alone marks the effect as
    /// poison. Both the build-up and the effect itself are refused.
    /// </summary>
    [Theory]
    [InlineData("Poisoned", null, null)]
    [InlineData(null, "Hallowed_Marsh Poison-Lvl1", null)]
    [InlineData(null, null, "StatusEffect_FoodPoisoned-Hex_Name")]
    public void TheMaskRefusesPoisonByAnyOfItsNames(string identifier, string status, string locKey)
    {
        var poison = new StatusEffect { IdentifierName = identifier, StatusName = status, NameLocKey = locKey };
        Assert.Equal((false, false), Apply(poison, new Item { ItemID = 3000221 }));
    }

    [Fact]
    public void OtherEffectsHeadsAndCharactersGoThrough()
    {
        Assert.Equal((true, true), Apply(new StatusEffect { IdentifierName = "Bleeding" }, new Item { ItemID = 3000221 }));
        Assert.Equal((true, true), Apply(new StatusEffect { IdentifierName = "Poisoned" }, new Item { ItemID = 3000220 }));
        // A character with no inventory has no mask to check, so even poison goes through.
        Assert.Equal((true, true), Apply(new StatusEffect { IdentifierName = "Poisoned" }, null, inventory: false));
    }
}
