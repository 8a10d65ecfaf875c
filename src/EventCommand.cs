// Broadcasts an event
public class EventCommand : Command
{
    public EventCommand(object[] data) : base(data) {}

    public override void Run()
    {
		// data[0] is the event name and data[1] its single argument.
		Messenger.Broadcast<object>((string)data[0], data[1]);
    }
}
