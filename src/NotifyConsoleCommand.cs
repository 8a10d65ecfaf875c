using UnityEngine;
using System.Text.RegularExpressions;

public class NotifyConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		int count = 1;
		string text = JoinedArguments();
		string _count = arguments[arguments.Length -1];

		// A trailing number, when there are other words, sets the repeat count: "hi 3" shows "hi"
		// three times.
		if (arguments.Length > 1 && Regex.IsMatch(_count, @"^\d+$")) {
			count = System.Convert.ToInt32(_count);
			text = text.Substring(0, text.Length - _count.Length - 1);
		}

		Notification.Create(text, count);
	}
	
}
