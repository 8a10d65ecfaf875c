/// <summary>
/// Console command, open to non-admins, that sends a respawn command.
/// </summary>
public class SpawnConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        Command.Send(Command.Identity.Respawn, 0);
    }

    public override bool RequiresAdmin()
    {
        return false;
    }
}
