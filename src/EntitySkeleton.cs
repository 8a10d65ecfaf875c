using Spine;

/// <summary>
/// An animated entity's skeleton: Spine's SkeletonAnimation that knows its entity.
/// </summary>
public class EntitySkeleton : SkeletonAnimation {
	public Entity entity;

	// Whether the playing animation repeats; what is played next plays the same way.
	public void UpdateLoop(bool loop) {
		this.loop = loop;
		TrackEntry current = state != null ? state.GetCurrent(0) : null;
		if (current != null) {
			current.Loop = loop;
		}
	}
}
