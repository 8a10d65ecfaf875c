/*
 * Turns message keys into English UI text through a fixed switch, then fills up to three
 * positional placeholders, $1 to $3, from optional arguments. Keys not in the switch come back
 * unchanged, so a caller sees the raw key rather than an error.
 */
using System.Collections.Generic;

public class Locale {
  static Dictionary<string, int> pc;

  /// <summary>
  /// Placeholders are filled in the order $1, $2, $3, and each Replace covers every occurrence; a
  /// null argument leaves its placeholder in the text. Because $1 is filled first, an argument that
  /// itself contains "$2" would be rewritten by the next step.
  /// </summary>
  public static string Text(string key, string one = null, string two = null, string three = null) {
    var str = key;
    switch (key) {
    case "block.too_far": str = "Block is too far away."; break;
    case "block.invulnerable": str = "Block is invulnerable."; break;
    case "block.not_skilled": str = "You are not skilled enough to mine this block."; break;
    case "mine.protected": str = "This block is protected."; break;
    case "mine.protected.diggable": str = "This block is protected, but you can dig through it with a shovel."; break;
    case "mine.protected.world": str = "This world is protected."; break;
    case "mine.protected.world.diggable": str = "This world is protected, but you can dig through this block with a shovel."; break;
    case "player.died": str = "You have died."; break;
    // Begins with a space so it reads on from text the caller puts before it.
    case "player.killed": str = " killed you!"; break;
    case "respawn.desktop": str = "Press spacebar to respawn."; break;
    case "respawn.touchscreen": str = "Tap the screen to respawn."; break;
    // Text("purchase.buy", "Sword", "50") returns "Purchase Sword for $50?", because only the "$2"
    // inside "$$2" is replaced and the first $ stays as a currency sign.
    case "purchase.buy": str = "Purchase $1 for $$2?"; break;
    case "purchase.confirm": str = "Confirm purchase"; break;
    // Reads GameGui.TitleColorHex on every call and places it in a Unity rich-text color tag; $1
    // is the item and $2 the price.
    case "purchase.confirm.detail": str = "Buy one $1 for <color=#" + GameGui.TitleColorHex + ">$2 crowns</color>?"; break;
    case "purchase.not_enough_crowns": str = "You don't have enough crowns to buy that."; break;
    case "purchase.authorizing": str = "Authorizing..."; break;
    case "purchase.interact": str = "Please complete your purchase via the $1 interface."; break;
    case "error.oops": str = "Oops!"; break;
    case "item.rarity.0": str = ""; break;
    case "item.rarity.1": str = "Very common"; break;
    case "item.rarity.2": str = "Common"; break;
    case "item.rarity.3": str = "Uncommon"; break;
    case "item.rarity.4": str = "Rare"; break;
    case "item.rarity.5": str = "Very rare"; break;
    case "item.unknown": str = "Little is known about this item..."; break;
    case "portal.could_not_connect": str = "Couldn't connect to the search service. Please try again in a bit."; break;
    case "main.menu.error": str = "Oops, there was an error!"; break;
    // $1 is the address the reset email went to, supplied by the caller.
    case "home.reset.sent": str = "A reset password email has been sent to $1"; break;
    case "home.reset.complete": str = "Your password has been reset!"; break;
    case "home.please.enter": str = "Please enter your $1."; break;
    case "home.maintenance": str = "Deepworld is currently undergoing maintenance. Please try again later."; break;
    case "options.error.password.match": str = "New passwords do not match."; break;
    case "input.mapping.change": str = "Press the key you want to use, or hit Esc for none"; break;
    case "input.restore.default": str = "Restore default"; break;
    case "input.restore.all.defaults": str = "Restore all defaults"; break;

    // Update specific
    case "update.checking": str = "Checking for updates..."; break;
    case "update.button.download": str = "Download"; break;
    case "update.button.no.thanks": str = "No thanks"; break;
    case "update.button.ok": str = "OK"; break;
    case "update.button.skip": str = "Skip"; break;
    // Has no placeholder, so any version number must be appended by the caller.
    case "update.downloading": str = "Downloading version"; break;
    case "update.download.complete": str = "Download complete! Please restart the game."; break;
    case "update.found": str = "There is a new version of Deepworld available. Would you like to update?"; break;
    case "update.unpacking": str = "Unpacking update..."; break;
    case "update.uptodate": str = "Deepworld is currently up to date."; break;

    case "world.bookmark": str = "Bookmark World"; break;
    case "world.unbookmark": str = "Unbookmark World"; break;

    case "worldsearch.noresults.recent": str = "You haven't been to any other worlds recently."; break;
    case "worldsearch.noresults.popular": str = "Deepworld is quiet at the moment, but there should be more people around shortly!"; break;
    case "worldsearch.noresults.owned": str = "You don't own any worlds right now. Head to the shop to buy a fresh one!"; break;
    case "worldsearch.noresults.member": str = "You aren't a member of any worlds right now."; break;
    case "worldsearch.noresults.friends": str = "None of your friends are visible right now, but they might be in incognito mode somewhere."; break;
    case "worldsearch.noresults.search": str = "No worlds found."; break;

    case "transaction.cancelled": str = "You cancelled the transaction."; break;
    }

    if (one != null) str = str.Replace("$1", one);
    if (two != null) str = str.Replace("$2", two);
    if (three != null) str = str.Replace("$3", three);
    return str;
  }
}
