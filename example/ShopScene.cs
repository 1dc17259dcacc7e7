// Does the part of Unity's shop scene and engine: lays the shop's objects out, runs Awake and Start
// on them, and presses the shop's buttons from the commands typed on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class ShopScene
{
    /// <summary>
    /// Returns the first Magaz in the scene list, or null when the list holds none; Show reports
    /// that as the shop being closed.
    /// </summary>
    public static Magaz Shop => Object.FindObjectOfType<Magaz>();

    /// <summary>
    /// A linear search by itemId; an id outside 0-23 gives null, which the click command skips
    /// through ?. .
    /// </summary>
    public static MagazinItem Item(int id) => Object.FindObjectsOfType<MagazinItem>().FirstOrDefault(i => i.itemId == id);

    public static void Main(string[] args)
    {
        // int.Parse throws on a non-numeric argument; the level is set before Open so PlayerPrefs
        // holds it when Awake and Start run.
        if (args.Length > 0) PlayerPrefs.SetInt("Level", int.Parse(args[0]));
        Open();
        Console.WriteLine(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops repeated spaces; a blank line gives no words, so
            // FirstOrDefault is null and falls to the default branch.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "click" when words.Length == 2 && int.TryParse(words[1], out int id):
                    Item(id)?.ItemClick();
                    break;
                case "buy":
                    Object.FindObjectOfType<IAPModale>()?.Buy1();
                    break;
                case "back":
                    Shop?.Naz();
                    break;
                case "open":
                    Open();
                    break;
                default:
                    Console.WriteLine("commands: click ID (an item, 0-23), buy, back, open");
                    // continue skips reprinting the screen after the help text.
                    continue;
            }
            Console.WriteLine(Show());
        }
    }

    // loads the shop scene as Unity would: its objects first, then Awake and Start on each
    public static void Open()
    {
        // The load empties the scene list first, so a repeated open rebuilds the shop instead of
        // adding a second copy.
        SceneManager.LoadScene("Magazin");
        var shop = new GameObject("Magaz").AddComponent<Magaz>();
        shop.ItemPreview = ImageObject("ItemPreview");
        shop.TextItemPreview = ImageObject("TextItemPreview");
        shop.LockedTextPreview = ImageObject("LockedTextPreview");
        shop.LifePreview = ImageObject("LifePreview");
        // Preview sprites are listed by item id, Preview0 to Preview23.
        shop.PreviewSpritesList = Enumerable.Range(0, 24).Select(id => Sprite("Preview" + id)).ToList();
        shop.PreviewTextSpritesList = Sprites("CapText", "SnickersText", "LifeText", "ShieldText");
        shop.ClosedTextPreview = Sprites("LifeLockedText", "ShieldLockedText");

        for (int id = 0; id < 24; id++)
        {
            var item = new GameObject("Item" + id).AddComponent<MagazinItem>();
            item.itemId = id;
            // Ids 0-13 are caps, 14-21 snickers, 22 life, 23 shield: id 15 fails id < 14 and
            // passes id < 22, so it is snickers.
            item.ItemType = id < 14 ? ShopItemType.cap : id < 22 ? ShopItemType.snickers : id == 22 ? ShopItemType.life : ShopItemType.shield;
            item.isFreeItem = id == 0 || id == 1 || id == 14;
            item.ShopItem = item.gameObject.AddComponent<Image>();
            // Each item gets its own six sprites; they share names only, which is all Show and the
            // tests compare.
            List<Sprite> s = Sprites("Got", "OnSale", "SelectedGot", "SelectedOnSale", "Locked", "SelectedLocked");
            (item.GotSprite, item.OnSaleSprite, item.SelectedGotSprite) = (s[0], s[1], s[2]);
            (item.SelectedOnSaleSprite, item.Locked, item.SelectedLocked) = (s[3], s[4], s[5]);
        }

        // Run follows scene-list order, so Awake reaches Magaz, items 0-23, IAPManager, then
        // IAPModale.
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("IAPModale").AddComponent<IAPModale>();
        // Every Awake finishes before any Start, as Unity does for objects loaded with a scene.
        Run("Awake");
        Run("Start");
    }

    // what the screen shows: the four preview images, then each item's sprite
    public static string Show()
    {
        Magaz shop = Shop;
        if (shop == null) return "the shop is closed";
        return $"preview {Shown(shop.ItemPreview)}, text {Shown(shop.TextItemPreview)}, " +
            $"locked text {Shown(shop.LockedTextPreview)}, life {Shown(shop.LifePreview)}\nitems " +
            string.Join(" ", Object.FindObjectsOfType<MagazinItem>().Select(i => i.itemId + ":" + i.ShopItem.sprite.name));
    }

    /// <summary>
    /// Gives "none" when no sprite is set and adds " (hidden)" after SetActive(false).
    /// </summary>
    private static string Shown(GameObject image) =>
        (image.GetComponent<Image>().sprite?.name ?? "none") + (image.activeSelf ? "" : " (hidden)");

    private static void Run(string method)
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            // Looks the method up by name, public or private, skipping behaviours without it;
            // DoNotWrapExceptions rethrows an exception from inside it as itself, not as a
            // TargetInvocationException.
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    private static GameObject ImageObject(string name)
    {
        var image = new GameObject(name);
        image.AddComponent<Image>();
        return image;
    }

    private static Sprite Sprite(string name) => new Sprite { name = name };

    private static List<Sprite> Sprites(params string[] names) => names.Select(Sprite).ToList();
}
