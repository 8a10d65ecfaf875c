/*
 * Sends a skill command with the first argument and the second parsed as an integer.
 */
using System;

public class SkillConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        Command.Send(Command.Identity.Skill, arguments[0], Convert.ToInt32(arguments[1]));
    }
}
