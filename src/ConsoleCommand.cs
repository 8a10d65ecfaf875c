/*
 * Base class for console commands. The arguments are set before Run is called. RequiresAdmin is
 * true unless a subclass overrides it.
 */
using UnityEngine;

public class ConsoleCommand {

	public string[] arguments;

	public virtual void Run () {

	}

	public virtual bool RequiresAdmin () {
		return true;
	}

	public string JoinedArguments () {
		return string.Join(" ", arguments);
	}

	public string JoinedSecondaryArguments () {
		return string.Join(" ", arguments.Subarray(1));
	}

	/// <summary>
	/// True unless the first argument is exactly "off", so no arguments counts as on.
	/// </summary>
	public bool OnOffArgument () {
		return !(arguments.Length > 0 && arguments[0] == "off");
	}

}
