/*
 * Shows a notification of all arguments joined. If there is more than one argument and the last is
 * all digits, that word becomes the repeat count instead.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class NotifyConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		int count = 1;
		string text = JoinedArguments();
		string lastWord = arguments[arguments.Length -1];

		if (arguments.Length > 1 && Regex.IsMatch(lastWord, @"^\d+$")) {
			count = System.Convert.ToInt32(lastWord);
			// Cuts off the last word and its joining space, so "hello world 3" becomes "hello
			// world" with count 3.
			text = text.Substring(0, text.Length - lastWord.Length - 1);
		}

		Notification.Create(text, count);
	}
	
}
