/// <summary>
/// Empty singleton class that declares no members of its own.
/// </summary>
public class InputDefaults : Singleton<InputDefaults>
{

}
