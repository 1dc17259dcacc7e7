/*
 * Tests of the shop laid out by ShopScene.Open: clicks on items, the dialog's buy button and
 * leaving, checked through item sprite names, the preview image and the PlayerPrefs values
 * written. Helpers look objects up in the scene list rebuilt by each Open, so a test must open
 * before clicking. Saved values and the level go into PlayerPrefs before Open, and
 * UnityPurchasing.Pays decides whether the store pays.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// PlayerPrefs, the open scene and IAPManager's store are static: the tests stay in this one class,
// which xunit runs one test after another, and each starts from cleared PlayerPrefs and an unpaid store.
public class ShopTests
{
    public ShopTests()
    {
        // xUnit creates a new instance for each test, so this runs before every one.
        PlayerPrefs.DeleteAll();
        UnityPurchasing.Pays = false;
    }

    private static void Open(int level = 0)
    {
        PlayerPrefs.SetInt("Level", level);
        ShopScene.Open();
    }

    private static void Click(params int[] ids)
    {
        // An id outside 0-23 makes Item return null, so the call throws and fails the test.
        foreach (int id in ids) ShopScene.Item(id).ItemClick();
    }

    private static string Sprite(int id) => ShopScene.Item(id).ShopItem.sprite.name;

    private static string Preview => ShopScene.Shop.ItemPreview.GetComponent<Image>().sprite.name;

    // presses the dialog's buy button and returns what the store logged
    private static string Buy()
    {
        // Console is captured because the stub Debug.Log writes there; finally restores it even
        // when Buy1 throws.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Object.FindObjectOfType<IAPModale>().Buy1(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void OpeningShowsTheSavedChoiceWhatIsBoughtAndWhatTheLevelOpens()
    {
        PlayerPrefs.SetInt(Constants.SelectedTopShopItem, 5);
        PlayerPrefs.SetInt(Constants.SelectedBottomShopItem, 14);
        PlayerPrefs.SetInt(Constants.ShopItem + 5, 1);
        Open(level: 25);

        Assert.Equal(("Got", "SelectedGot", "OnSale"), (Sprite(0), Sprite(5), Sprite(6)));
        Assert.Equal(("SelectedGot", "OnSale"), (Sprite(14), Sprite(15)));
        // At level 25 life, which opens at 41, stays Locked, while shield, open from 21, is on
        // sale.
        Assert.Equal(("Locked", "OnSale"), (Sprite(22), Sprite(23)));
        Assert.Equal("Preview5", Preview);
    }

    [Fact]
    public void ACapAndSnickersShowTheirCombinationArt()
    {
        Open();
        Click(2, 15);
        Assert.Equal("BlackCap_Red", Preview);
    }

    [Fact]
    public void TheStoreHoldsAProductForEachItemOnSale()
    {
        Open();
        UnityPurchasing.Pays = true;
        // With every purchase paid, free ids 0, 1 and 14 must stay at 0 and the other 21 be saved
        // as bought.
        for (int id = 0; id < 24; id++) IAPManager.Instance.BuyItem(id);
        for (int id = 0; id < 24; id++)
        {
            Assert.Equal(id is 0 or 1 or 14 ? 0 : 1, PlayerPrefs.GetInt(Constants.ShopItem + id));
        }
    }

    [Fact]
    public void BuyingRecordsOnlyAPaidPurchase()
    {
        Open();
        Click(2);
        // A declined payment leaves item 2 chosen but unbought, and the same choice is bought once
        // Pays is true.
        Assert.Contains("PaymentDeclined", Buy());
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.ShopItem + 2));
        Assert.Equal("SelectedOnSale", Sprite(2));

        UnityPurchasing.Pays = true;
        Buy();
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.ShopItem + 2));
        Assert.Equal("SelectedGot", Sprite(2));
    }

    [Fact]
    public void LeavingSavesOnlyBoughtItemsAndUnloadsTheShop()
    {
        PlayerPrefs.SetInt(Constants.ShopItem + 3, 1);
        Open();
        Click(3, 16);
        ShopScene.Shop.Naz();
        Assert.Equal(3, PlayerPrefs.GetInt(Constants.SelectedTopShopItem));
        // The -1 default shows the key was written as 0 for unbought snickers 16, not left
        // missing.
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.SelectedBottomShopItem, -1));
        Assert.Null(ShopScene.Shop);
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(15, 16)]
    [InlineData(22, 23)]
    public void ClickingSwitchesTheChoiceAndClickingItAgainClearsIt(int first, int second)
    {
        Open(level: 50);
        Click(first, second);
        // Level 50 opens life and shield. Choosing second deselects first; clicking it again
        // clears it, and a third click picks it again.
        Assert.Equal(("OnSale", "SelectedOnSale"), (Sprite(first), Sprite(second)));
        Click(second);
        Assert.Equal("OnSale", Sprite(second));
        Click(second);
        Assert.Equal("SelectedOnSale", Sprite(second));
    }

    [Fact]
    public void DefaultSnickersShowTheCapAndAFreeCapShowsTheSnickers()
    {
        Open();
        Click(3, 14);
        // Free snickers 14 leave the cap's preview; free cap 1 gives the snickers' preview.
        Assert.Equal("Preview3", Preview);
        Click(1, 16);
        Assert.Equal("Preview16", Preview);
    }

    [Theory]
    [InlineData(20)]
    [InlineData(21)]
    [InlineData(41)]
    public void LifeAndShieldStayLockedBelowTheirLevels(int level)
    {
        Open(level);
        UnityPurchasing.Pays = true;
        GameObject lockedText = ShopScene.Shop.LockedTextPreview;
        foreach ((int id, int opensAt, string text) in new[] { (22, 41, "LifeLockedText"), (23, 21, "ShieldLockedText") })
        {
            bool locked = level < opensAt;
            Click(id);
            Assert.Equal(locked ? "SelectedLocked" : "SelectedOnSale", Sprite(id));
            // The locked text shows only while the chosen item is locked, and a paid purchase is
            // recorded only once it is unlocked.
            Assert.Equal(locked, lockedText.activeSelf);
            if (locked) Assert.Equal(text, lockedText.GetComponent<Image>().sprite.name);
            Assert.Equal(id == 22, ShopScene.Shop.LifePreview.activeSelf);
            Buy();
            Assert.Equal(locked ? 0 : 1, PlayerPrefs.GetInt(Constants.ShopItem + id));
        }
    }

    [Fact]
    public void ABoughtItemIsNotSentToTheStoreAgain()
    {
        PlayerPrefs.SetInt(Constants.ShopItem + 2, 1);
        Open();
        Click(2);
        // Empty means nothing was written during Buy1, not even a declined payment.
        Assert.Equal("", Buy());
    }
}
