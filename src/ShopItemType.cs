/// <summary>
/// Item kinds, given by ShopScene to ids 0-13, 14-21, 22 and 23.
/// </summary>
public enum ShopItemType
{
    cap,
    snickers,
    life,
    shield
}
