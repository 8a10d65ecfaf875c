/*
 * Sends a rain command with the first argument parsed as a float.
 */
using System;

public class RainConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        Command.Send(Command.Identity.Rain, Convert.ToSingle(arguments[0]));
    }
}
