/*
 * Applies player stats from [key, value] pairs, where each known key writes one Player.main field.
 * Crowns and points are read as integers, premium as a bool, and freeze, breath and thirst as
 * floats.
 */
using System;

// Updates a player's general stats.
public class StatCommand : Command
{
    public StatCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object chunk in data)
        {
            string key = (string)((object[])chunk)[0];
            object value = ((object[])chunk)[1];

            switch (key)
            {
                case "crowns":
                {
                    Player.main.crowns = Convert.ToInt32(value);
                }
                break;

                case "points":
                {
                    Player.main.skillPoints = Convert.ToInt32(value);
                }
                break;

                // "karma" and "chromatic" are accepted but change nothing. Unknown keys are also
                // ignored.
                case "karma":
                {
                }
                break;

                case "premium":
                {
                    // This is a direct cast, so the value must already be a boxed bool. A number
                    // here throws, and the manager catches and logs the exception.
                    Player.main.premium = (bool)value;
                }
                break;

                case "freeze":
                {
                    Player.main.freeze = Convert.ToSingle(value);
                }
                break;

                case "breath":
                {
                    Player.main.breath = Convert.ToSingle(value);
                }
                break;

                case "thirst":
                {
                    Player.main.thirst = Convert.ToSingle(value);
                }
                break;

                case "chromatic":
                {
                }
                break;
            }
        }
    }
}
