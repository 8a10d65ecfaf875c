/*
 * Fills a shop tooltip from a dictionary: name, cost, description, an optional image, and the
 * inventory entries listed as content rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipShop : ToolTip {
    public Text titleLabel;
    public Text descriptionLabel;
    public Text costLabel;

    public RawImage image;

    public override void Configure(object content) {
        base.Configure(content);
        var data = (Dictionary<string, object>)content;

        titleLabel.text = data.GetString("name", string.Empty);
        // The cost may be an int or a string. Any other type leaves costLabel with the text it
        // already had from earlier use.
        if (data.Get("cost") is int) {
            costLabel.text = data.GetInt("cost") + "";
        } else if (data.Get("cost") is string) {
            costLabel.text = data.GetString("cost");
        }
        descriptionLabel.text = data.GetString("description");

        // The image changes only when an "image" value is present. The sprite is set, the texture
        // is switched to the inventory atlas, and the image is resized to native size.
        string texture = data.GetString("image");
        if (texture != null) {
            image.SetTk2dSprite(texture);
            image.texture = AtlasManager.main.inventoryTexture;
            image.SetNativeSize();
        }

        var inventory = data.GetList("inventory");
        if (inventory != null) {
            // Each entry is a list of item name and quantity. In game it shows "title x quantity"
            // with the item's sprite and skips unknown items. Otherwise it shows "quantity x name"
            // with a fixed icon.
            foreach (List<object> entry in inventory) {
                if (GameManager.IsGame()) {
                    Item item = Item.Get((string)entry[0]);
                    if (item != null) {
                        string name = item.title + " x " + entry[1];
                        AddContentItem(item.InventorySpriteName(), name, "FFFFFF");
                    }
                } else {
                    AddContentItem("icon-swirl", entry[1] + " x " + entry[0] , "FFFFFF");
                }
            }
        }
    }

}
