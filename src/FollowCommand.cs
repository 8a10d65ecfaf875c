/*
 * Updates the player's followee and follower lists from entries of [username, partner id, side
 * flag, added]. Flag 0 selects followees and any other value selects followers; the boolean picks
 * add or remove.
 */
using System;

// Follow/unfollow command.
public class FollowCommand : Command
{
	public FollowCommand(object[] data) : base(data) {}

	public override void Run()
	{
		// Once social info has been processed, batches of more than one entry are skipped.
		if (Player.main.socialInfoProcessed && data.Length > 1)
		{
			return; // post-login refresh not required, was handled in the init chunk
		}

		foreach (object[] entry in data)
		{
			string username = (string)entry[0];
			string partnerId = (string)entry[1];
			bool isFolloweeToggled = Convert.ToInt32(entry[2]) == 0;

			bool value = (bool)entry[3];

			if (isFolloweeToggled)
			{
				if (value)
				{
					Player.main.AddFollowee(partnerId, username);
				}
				else
				{
					Player.main.RemoveFollowee(partnerId);
				}
			}

			else
			{
				if (value)
				{
					Player.main.AddFollower(partnerId, username);
				}
				else
				{
					Player.main.RemoveFollower(partnerId);
				}
			}
		}
	}
}
