using System;
using System.Collections.Generic;

/// <summary>
/// An animation an entity's config offers: the skeleton's sequence to play, the one to play once it
/// ends (null: it loops), and the body's rotation in degrees meanwhile. Configured as a plain name or
/// {name, after, rotation}.
/// </summary>
public class EntityAnimation {
	public string sequenceName, after;
	public float rotation;

	public EntityAnimation(object config) {
		var details = config as Dictionary<string, object>;
		if (details == null) {
			sequenceName = config.ToString();
			return;
		}
		sequenceName = details.GetString("name");
		after = details.GetString("after");
		rotation = Convert.ToSingle(details.Get("rotation") ?? 0f);
	}
}
