/*
 * Drives one shop tile. It restores purchased, selected and unlocked state from PlayerPrefs, picks
 * one of six sprites from that state, and keeps its group's selection in the scene's Magaz object.
 * Start registers a previously selected cap or snickers item with Magaz and shows its preview.
 * ItemClick toggles which item of its group Magaz holds as selected. SetItemPurchased marks the
 * tile bought and redraws it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagazinItem : MonoBehaviour
{
    public int itemId;
    public Image ShopItem;

    public Sprite GotSprite;
    public Sprite OnSaleSprite;
    public Sprite SelectedGotSprite;
    public Sprite SelectedOnSaleSprite;
    public Sprite Locked;
    public Sprite SelectedLocked;
    public bool isFreeItem;

    public ShopItemType ItemType;
    public bool isItemPurchased;

    private bool isSelected;
    private Magaz shop;
    public bool isUnlocked=true;
    // Start is called before the first frame update
    void Start()
    {
        shop = FindObjectOfType<Magaz>();
        switch (ItemType)
        {
            case ShopItemType.snickers:
                // Selection is saved as one item number per group: snickers under
                // SelectedBottomShopItem and caps under SelectedTopShopItem. Other types never
                // start selected.
                isSelected = PlayerPrefs.GetInt(Constants.SelectedBottomShopItem, 0) == itemId ? true : false;
                break;
            case ShopItemType.cap:
                isSelected = PlayerPrefs.GetInt(Constants.SelectedTopShopItem, 0) == itemId ? true : false;
                break;
        }

        if (!isFreeItem)
        {
            // Reads the same key IAPManager writes, Constants.ShopItem followed by itemId; any
            // nonzero value counts as purchased. Free items always count as purchased.
            isItemPurchased = PlayerPrefs.GetInt(Constants.ShopItem + itemId, 0) == 0 ? false : true;
        }
        else { isItemPurchased = true; }

        if(ItemType == ShopItemType.life || ItemType== ShopItemType.shield)
        {
            // An unset level reads as 0, which locks both bonus types.
            int level = PlayerPrefs.GetInt("Level");

            // && binds tighter than ||, so life locks below level 41 and shield below level 21.
            // Example: at level 30, shield is unlocked and life stays locked.
            if (level<41 && ItemType == ShopItemType.life || level < 21 && ItemType == ShopItemType.shield)
            {
                isUnlocked = false;
            }
            
        }

        // Registering with Magaz on load means a later click on another item of the same group can
        // redraw this one as unselected.
        if (isSelected)
        {
            if (ItemType == ShopItemType.cap)
            {
                shop.SelectedTopItem = this;
                shop.SetSelectedItemPreview(this);
            }
            else if (ItemType == ShopItemType.snickers)
            {
                shop.SelectedBottomItem = this;
                shop.SetSelectedItemPreview(this);
            }
            SetSelectedSprite();
        }
        else
        {
            SetUnSelectedSprite();
        }
    }

    /// <summary>
    /// Locked state wins over purchase state. An unlocked item shows GotSprite when purchased and
    /// OnSaleSprite otherwise.
    /// </summary>
    public void SetUnSelectedSprite()
    {
        if (isUnlocked)
        {
            if (isItemPurchased && (ItemType !=ShopItemType.life || ItemType!=ShopItemType.shield)) { ShopItem.sprite = GotSprite; }
            else { ShopItem.sprite = OnSaleSprite; }
        }
        else
        {
            ShopItem.sprite = Locked;
        }

    }

    /// <summary>
    /// Selected counterpart of SetUnSelectedSprite, choosing in the same order.
    /// </summary>
    public void SetSelectedSprite()
    {
        if (isUnlocked)
        {
            if (isItemPurchased && (ItemType != ShopItemType.life || ItemType != ShopItemType.shield)) { ShopItem.sprite = SelectedGotSprite; }
            else { ShopItem.sprite = SelectedOnSaleSprite; }
        }
        else
        {
            ShopItem.sprite = SelectedLocked;
        }
    }

    /// <summary>
    /// The group handler runs before the preview update, so Magaz already holds the new selection.
    /// The preview is refreshed even when the click deselected this item.
    /// </summary>
    public void ItemClick()
    {
        if (ItemType == ShopItemType.snickers)
        {
            BottomItemClick();
        }
        else if (ItemType == ShopItemType.cap)
        {
            TopItemClick();
        }
        else
        {
            BonusItemClick();
        }
        shop.SetSelectedItemPreview(this);
    }

    /// <summary>
    /// All three click handlers follow one pattern on their own Magaz field. An empty slot takes
    /// this item, clicking the held item clears the slot, and clicking a different item redraws the
    /// old one unselected before replacing it. Items are matched by itemId.
    /// </summary>
    private void BonusItemClick()
    {
        if (shop.SelectedBonusItem == null)
        {
            shop.SelectedBonusItem = this;
            SetSelectedSprite();
            return;
        }
        if (shop.SelectedBonusItem.itemId == itemId)
        {
            SetUnSelectedSprite();
            shop.SelectedBonusItem = null;
            return;
        }

        shop.SelectedBonusItem.SetUnSelectedSprite();
        shop.SelectedBonusItem = this;
        SetSelectedSprite();
    }

    /// <summary>
    /// Same toggle as BonusItemClick, applied to SelectedTopItem.
    /// </summary>
    private void TopItemClick()
    {
        if (shop.SelectedTopItem == null)
        {
            shop.SelectedTopItem = this;
            SetSelectedSprite();
            return;
        }
        if (shop.SelectedTopItem.itemId == itemId)
        {
            SetUnSelectedSprite();
            shop.SelectedTopItem = null;
            return;
        }

        shop.SelectedTopItem.SetUnSelectedSprite();
        shop.SelectedTopItem = this;
        SetSelectedSprite();
    }

    /// <summary>
    /// Same toggle as BonusItemClick, applied to SelectedBottomItem.
    /// </summary>
    private void BottomItemClick()
    {
        if (shop.SelectedBottomItem == null)
        {
            shop.SelectedBottomItem = this;
            SetSelectedSprite();
            return;
        }

        if (shop.SelectedBottomItem.itemId == itemId)
        {
            SetUnSelectedSprite();
            shop.SelectedBottomItem = null;
            return;
        }

        shop.SelectedBottomItem.SetUnSelectedSprite();
        shop.SelectedBottomItem = this;
        SetSelectedSprite();
    }

    /// <summary>
    /// Uses the selected sprite set whether or not Magaz currently holds this item as selected.
    /// </summary>
    public void SetItemPurchased()
    {
        isItemPurchased = true;
        SetSelectedSprite();
    }
}
