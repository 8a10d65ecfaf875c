/*
 * Broadcasts the first argument as a message name. When more arguments follow, they are joined
 * with spaces and passed along.
 */
using UnityEngine;

public class EventConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		if (arguments.Length > 1) {
			Messenger.Broadcast<string>(arguments[0], JoinedSecondaryArguments());
		} else {
			Messenger.Broadcast(arguments[0]);
		}
	}
	
}
