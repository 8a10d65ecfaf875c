/*
 * Shows data[0] as a notification for the duration given in data[1].
 */
using System;

// Show a notification text.
public class NotificationCommand : Command
{
    public NotificationCommand(object[] data) : base(data) {}

    public override void Run()
    {
        int duration = Convert.ToInt32(data[1]);
        Notification.Create(data[0], duration);
    }
}
