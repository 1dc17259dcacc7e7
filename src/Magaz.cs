/*
 * Drives a shop screen's preview: selecting an item sets the caption and the lock and life
 * overlays, then picks the main preview image from the top and bottom selections. Item ids double
 * as indexes into PreviewSpritesList. When both selections are set, the image comes either from
 * that list or from a sprite sheet loaded from Resources for the top id, indexed by the bottom id.
 * Naz saves the selections to PlayerPrefs, storing 0 for one that is absent or not purchased, then
 * loads the Home scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Magaz : MonoBehaviour
{
    public GameObject ItemPreview;
    public GameObject TextItemPreview;
    public GameObject LockedTextPreview;
    public GameObject LifePreview;

    /// <summary>
    /// Holds the last item passed to SetSelectedItemPreview; IAPModale reads it and ShopItemId when
    /// buying.
    /// </summary>
    public MagazinItem CurrentShopItem;

    public MagazinItem SelectedTopItem;
    public MagazinItem SelectedBottomItem;
    public MagazinItem SelectedBonusItem;
    public int ShopItemId;

    public List<Sprite> PreviewSpritesList;
    public List<Sprite> PreviewTextSpritesList;
    public List<Sprite> ClosedTextPreview;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSelectedItemPreview(MagazinItem item)
    {

        // Both overlays are hidden first so that ones from a previously shown life or shield item
        // don't stay visible.
        LockedTextPreview.gameObject.SetActive(false);
        LifePreview.gameObject.SetActive(false);
        switch (item.ItemType)
        {
            case ShopItemType.cap:
                TextItemPreview.GetComponent<Image>().sprite = PreviewTextSpritesList[0];
                break;
            case ShopItemType.snickers:
                TextItemPreview.GetComponent<Image>().sprite = PreviewTextSpritesList[1];
                break;
            case ShopItemType.life:
                TextItemPreview.GetComponent<Image>().sprite = PreviewTextSpritesList[2];
                LifePreview.gameObject.SetActive(true);
                // Only life and shield items ever show the lock caption, and only while locked.
                if (!item.isUnlocked)
                {
                    LockedTextPreview.gameObject.SetActive(true);
                    LockedTextPreview.GetComponent<Image>().sprite = ClosedTextPreview[0];
                }

                break;
            case ShopItemType.shield:
                TextItemPreview.GetComponent<Image>().sprite = PreviewTextSpritesList[3];
                if (!item.isUnlocked)
                {
                    LockedTextPreview.gameObject.SetActive(true);
                    LockedTextPreview.GetComponent<Image>().sprite = ClosedTextPreview[1];
                }
                break;
        }
        // These are set before any early return below, so a purchase always targets the item just
        // shown.
        CurrentShopItem = item;
        ShopItemId = item.itemId;

        // With both selections set, the passed item is ignored for the image; for example, top 0
        // with bottom 16 shows PreviewSpritesList[16], while top 5 with bottom 16 goes to the
        // combination sheet.
        if (SelectedBottomItem != null && SelectedTopItem != null) {

            if (SelectedBottomItem.itemId == 14)
            {
                ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = PreviewSpritesList[SelectedTopItem.itemId];
            }
            else if (SelectedTopItem.itemId == 0 || SelectedTopItem.itemId == 1)
            {
                ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = PreviewSpritesList[SelectedBottomItem.itemId];
            }
            else if (SelectedBottomItem != null && SelectedTopItem != null)
            {
                SetCombinationPreview();
            }
            return;
        }

        // Past the both-set case, the checks below see exactly one selection or none.
        if (SelectedTopItem == null && SelectedBottomItem==null)//no items selected at all
        {
            ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = PreviewSpritesList[0];
            return;
        }
        // Only the bottom is set here, so choosing a cap keeps showing the bottom's sprite.
        if (item.ItemType == ShopItemType.cap && SelectedTopItem == null)
        {
            ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = PreviewSpritesList[SelectedBottomItem.itemId];
            return;
        }

        if (item.ItemType == ShopItemType.snickers && SelectedBottomItem == null)
        {
            ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = PreviewSpritesList[SelectedTopItem.itemId];
            return;
        }

      
        // Reached, for example, when a cap is chosen while only a top is set.
        ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = PreviewSpritesList[item.itemId];
    }

    /// <summary>
    /// Maps bottom ids 15 to 21 to frame indexes in the top item's sheet; for example, bottom 15
    /// gives frame 4. Any other bottom id keeps index 0.
    /// </summary>
    private void SetCombinationPreview()
    {
        var volterSprites = LoadSprites();

        int spriteIndex=0;

        switch (SelectedBottomItem.itemId)
        {
            case 15:
                spriteIndex = 4;
                break;
            case 16:
                spriteIndex = 0;
                break;
            case 17:
                spriteIndex = 1;
                break;
            case 18:
                spriteIndex = 2;
                break;
            case 19:
                spriteIndex = 3;
                break;
            case 20:
                spriteIndex = 6;
                break;
            case 21:
                spriteIndex = 5;
                break;
        }



        // The loaded sheet must hold a sprite at spriteIndex, which reaches 6 for bottom id 20.
        ItemPreview.GetComponent<UnityEngine.UI.Image>().sprite = volterSprites[spriteIndex];







    }

    /// <summary>
    /// Maps top ids 2 to 13 to a folder name under CombinationsVolterOn in Resources and loads
    /// every sprite found there, in the order Resources.LoadAll returns them.
    /// </summary>
    private Sprite[] LoadSprites()
    {
        string spritesNameString = string.Empty;

        switch (SelectedTopItem.itemId)
        {
            case 2:
                spritesNameString = "BlackCap";
                break;
            case 3:
                spritesNameString = "BlackandGreenCap";
                break;
            case 5:
                spritesNameString = "RedCap";
                break;
            case 4:
                spritesNameString = "BlueCap";
                break;
            case 6:
                spritesNameString = "CyclamenCap";
                break;
            case 7:
                spritesNameString = "GrayCap";
                break;
            case 8:
                spritesNameString = "OrangeCap";
                break;
            case 9:
                spritesNameString = "YellowCap";
                break;
            case 10:
                spritesNameString = "WithOutHair";
                break;
            case 11:
                spritesNameString = "VolThor";
                break;
            case 12:
                spritesNameString = "WhiteCap";
                break;
            case 13:
                spritesNameString = "WhiteBlackCap";
                break;
        }

        return Resources.LoadAll<Sprite>( "CombinationsVolterOn/" + spritesNameString);
    }





    /// <summary>
    /// Saves each selection's id, or 0 when it is missing or not purchased, before leaving for
    /// Home; for example, an unpurchased top with id 5 is saved as 0.
    /// </summary>
    public void Naz()
    {
        if (SelectedTopItem != null)
        {
            PlayerPrefs.SetInt(Constants.SelectedTopShopItem, SelectedTopItem.isItemPurchased ? SelectedTopItem.itemId : 0);
        }
        else
        {
            PlayerPrefs.SetInt(Constants.SelectedTopShopItem, 0);
        }

        if (SelectedBottomItem != null)
        {
            PlayerPrefs.SetInt(Constants.SelectedBottomShopItem, SelectedBottomItem.isItemPurchased ? SelectedBottomItem.itemId : 0);
        }
        else
        {
            PlayerPrefs.SetInt(Constants.SelectedBottomShopItem, 0);
        }

        SceneManager.LoadScene("Home");
    }
}
