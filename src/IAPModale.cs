/*
 * Sends a purchase of the shop's current item to IAPManager, but only when the item is unlocked
 * and no PlayerPrefs flag records it as bought.
 */
using UnityEngine;

public class IAPModale : MonoBehaviour
{
    private Magaz shop;
    // Start is called before the first frame update
    void Start()
    {
        shop = FindObjectOfType<Magaz>();
    }

    public void Buy1()
    {
        // Any nonzero stored value counts as purchased.
        bool isPurchased = PlayerPrefs.GetInt(Constants.ShopItem + shop.ShopItemId, 0) == 0 ? false : true;

        if (!isPurchased)
        {
            if (shop.CurrentShopItem.isUnlocked)
            {
                IAPManager.Instance.BuyItem(shop.ShopItemId);
            }
        }
    }
}
