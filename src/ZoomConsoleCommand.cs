/*
 * Console command, open to non-admins, that sets camera zoom from its first argument and does
 * nothing without one.
 */
using System;

public class ZoomConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        if (arguments != null && arguments.Length > 0) {
            CameraManager.main.SetZoom(Convert.ToSingle(arguments[0]));
        }
    }

    public override bool RequiresAdmin()
    {
        return false;
    }
}
