using System.Collections.Generic;
using UnityEngine;

/*
 * A Ghost represents a dead avatar.
 */
public class EntityGhost : EntityHuman {
	public override void Change(Dictionary<string,object> changedDetails) {
		base.Change (changedDetails);
		// Applied after each change so the base cannot restore full opacity.
		SetOpacity (0.6f);
	}
}
