/*
 * Shows a server-defined dialog, or updates an open one. The data holds a dialog id and a
 * definition dictionary. If the definition has a "replace" key, it is broadcast as "replaceDialog"
 * with that key's value and no new dialog is made. Otherwise the new dialog sends its submitted
 * values, or "cancel", back to the server under the same id.
 */
using System;
using System.Collections.Generic;

public class DialogCommand : Command
{
    public DialogCommand(object[] data) : base(data) {}

    public override void Run()
    {
        int dialogId = Convert.ToInt32(data[0]);
        Dictionary<string, object> definition = (Dictionary<string, object>)data[1];

        if (definition.ContainsKey("replace"))
        {
            // Update existing dialog by replacing values
            Messenger.Broadcast<string, Dictionary<string, object>>("replaceDialog", definition.GetString("replace"), definition);
        }
        else
        {
            ConfigurableDialog.Create(
                definition,

                // onAction
                delegate(Dictionary<string, object> values)
                {
                    Command.Send(Identity.Dialog, dialogId, values);
                    GameGui.main.HideDialog();
                },

                // onCancel
                delegate(Dictionary<string, object> values)
                {
                    // Inform server we aborted the dialog
                    Command.Send(Identity.Dialog, dialogId, "cancel");
                }
            );
        }
    }
}
