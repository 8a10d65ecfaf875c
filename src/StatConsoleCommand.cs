/*
 * Sends a stat command with the first argument and the second parsed as a float.
 */
using System;

public class StatConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        Command.Send(Command.Identity.Stat, arguments[0], Convert.ToSingle(arguments[1]));
    }
}
