using System;
using UnityEngine;

/// <summary>
/// Runs a typed line: "/give me dirt 3" runs GiveConsoleCommand with the arguments "me", "dirt" and
/// "3". Returns false for a line that is not a command.
/// </summary>
public static class GameConsole {

	public static bool Run (string line) {
		string[] words = line.Trim().Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || !words[0].StartsWith("/") || words[0].Length < 2) {
			return false;
		}

		string name = words[0].Substring(1).ToLowerInvariant();
		Type type = Type.GetType(char.ToUpperInvariant(name[0]) + name.Substring(1) + "ConsoleCommand");
		if (type == null || !typeof(ConsoleCommand).IsAssignableFrom(type)) {
			Notification.Create("Unknown command /" + name);
			return true;
		}

		ConsoleCommand command = (ConsoleCommand)Activator.CreateInstance(type);
		if (command.RequiresAdmin() && (Player.main == null || !Player.main.admin)) {
			Notification.Create("/" + name + " is for admins only");
			return true;
		}

		Debug.Log("[Console] " + line.Trim());
		command.arguments = words.Subarray(1);
		command.Run();
		return true;
	}
}
