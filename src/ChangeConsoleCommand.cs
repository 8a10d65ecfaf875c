/*
 * Sends admin "change" commands. With two arguments it sends one for each block in the camera's
 * block rectangle; otherwise it sends a single command for explicit coordinates.
 */
using UnityEngine;

public class ChangeConsoleCommand : ConsoleCommand {
	public override void Run () {
		// The rect bounds are truncated to ints and the maxima are exclusive. For example, x from
		// 0 to 3 covers x 0, 1 and 2.
		if (arguments.Length == 2) {
			object item = arguments[0];
			object replacement = arguments[1];
			Rect rect = Zone.main.cameraBlockRect;

			for (int y = (int)rect.yMin; y < (int)rect.yMax; y++) {
				for (int x = (int)rect.xMin; x < (int)rect.xMax; x++) {

					object[] content = new object[] {x, y, item, System.Convert.ToInt32(replacement), 0};
					Command.Send(Command.Identity.Admin, "change", content);

				}
			}
		} else {
			// The explicit form expects x, y, item and replacement, plus an optional fifth
			// foreground value. Like the area form, the foreground defaults to 0.
			int foreground = arguments.Length > 4 ? System.Convert.ToInt32(arguments[4]) : 0;
			object[] content = new object[] {
				System.Convert.ToInt32(arguments[0]),
				System.Convert.ToInt32(arguments[1]),
				arguments[2],
				System.Convert.ToInt32(arguments[3]),
				foreground
			};
			Command.Send(Command.Identity.Admin, "change", content);
		}
	}
}
