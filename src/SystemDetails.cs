using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells the game server what the player runs the game on, once the zone is entered.
/// </summary>
public static class SystemDetails {
  public static void Submit() {
    Command.Send(Command.Identity.SystemDetails, new Dictionary<string, object> {
      {"version", GameManager.Version},
      {"platform", GameManager.main.PlatformName()},
      {"os", Environment.OSVersion.ToString()},
      {"processors", Environment.ProcessorCount},
      {"screen", Screen.width + "x" + Screen.height},
      {"dpi", Screen.dpi}
    });
  }
}
