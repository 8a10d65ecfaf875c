// Do not send to client anymore - deprecated in new protocol/server build
public class ZoneSearchCommand : Command
{
    /// <summary>
    /// Defines no Run, so only the base Command behaviour applies.
    /// </summary>
    public ZoneSearchCommand(object[] data) : base(data) { }
}
