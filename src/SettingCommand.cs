/// <summary>
/// Logs that it arrived and logs each setting entry to the Unity console, applying nothing.
/// </summary>
public class SettingCommand : Command
{
    public SettingCommand(object[] data) : base(data) {}

    public override void Run()
    {
        UnityEngine.Debug.Log("Setting command!");

        foreach (object[] entry in data)
        {
            UnityEngine.Debug.Log("Setting: " + entry);
        }
    }
}
