/*
 * Sets each skill, given as [identity, level], on the player through SetSkill.
 */
using System;

// Updates a skill point level.
public class SkillCommand : Command
{
    public SkillCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            string identity = (string)entry[0];
            int level = Convert.ToInt32(entry[1]);

            Player.main.SetSkill(identity, level);
        }
    }
}
