/// <summary>
/// PlayerPrefs keys: the two saved choices, and ShopItem followed by an item id.
/// </summary>
public static class Constants
{
    public const string ShopItem = "ShopItem";
    public const string SelectedTopShopItem = "SelectedTopShopItem";
    public const string SelectedBottomShopItem = "SelectedBottomShopItem";
}
