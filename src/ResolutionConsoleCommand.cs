/*
 * Console command that toggles the main camera, reports the screen size, or sets a new resolution.
 */
using System;
using UnityEngine;

public class ResolutionConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        if (arguments[0] == "cameraEnabled") {
            Camera.main.enabled = !Camera.main.enabled;
        } else if (arguments[0] == "cameraActive") {
            Camera.main.gameObject.SetActive(!Camera.main.gameObject.activeSelf);
        } else if (arguments[0] == "?") {
            Notification.Create("Screen resolution is " + Screen.width + "x" + Screen.height);
        } else {
            // Any other first argument is read as the width, with the second as the height, and
            // the current fullscreen setting is kept.
            Screen.SetResolution(Convert.ToInt32(arguments[0]), Convert.ToInt32(arguments[1]), Screen.fullScreen);
        }
    }

    public override bool RequiresAdmin()
    {
        return false;
    }
}
