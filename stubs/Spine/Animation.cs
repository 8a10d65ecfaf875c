// Stand-in for the Spine runtime's animations (Animation, AnimationState, TrackEntry): keyless animations played on tracks, queued, looped or ended; tracks are not mixed.
using System;
using System.Collections.Generic;

namespace Spine {
	// Keyless: it poses nothing, fires no events and lasts no time.
	public class Animation {
		public string Name { get; private set; }

		public Animation(string name) {
			Name = name;
		}
	}

	public class TrackEntry {
		public Animation Animation;
		public bool Loop;
		public float Time, Delay;
		public float LastTime = -1;
		public float EndTime { get { return 0; } }
		internal TrackEntry next;
	}

	public class AnimationState {
		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		// Raised for events keyed in an animation; keyless animations raise none, so no subscriber is kept.
		public event EventDelegate Event { add { } remove { } }

		public AnimationState(SkeletonData data) {
			this.data = data;
		}

		public TrackEntry GetCurrent(int trackIndex) {
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		// Replaces the track's animation and drops what was queued behind it.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			var entry = NewEntry(animationName, loop);
			while (tracks.Count <= trackIndex) {
				tracks.Add(null);
			}
			tracks[trackIndex] = entry;
			return entry;
		}

		// Queues an animation after the track's last one; a delay of 0 or less starts it when that one ends.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
			var last = GetCurrent(trackIndex);
			if (last == null) {
				return SetAnimation(trackIndex, animationName, loop);
			}
			var entry = NewEntry(animationName, loop);
			while (last.next != null) {
				last = last.next;
			}
			entry.Delay = delay <= 0 ? delay + last.EndTime : delay;
			last.next = entry;
			return entry;
		}

		TrackEntry NewEntry(string animationName, bool loop) {
			var animation = data.FindAnimation(animationName);
			if (animation == null) {
				throw new ArgumentException("Animation not found: " + animationName);
			}
			return new TrackEntry { Animation = animation, Loop = loop };
		}

		// A queued entry takes over once its delay has passed; an entry that does not loop ends at its end time.
		public void Update(float delta) {
			for (int i = 0; i < tracks.Count; i++) {
				var current = tracks[i];
				if (current == null) {
					continue;
				}
				current.Time += delta;
				var next = current.next;
				if (next != null) {
					next.Time = current.LastTime - next.Delay;
					if (next.Time >= 0) {
						tracks[i] = next;
					}
				} else if (!current.Loop && current.LastTime >= current.EndTime) {
					tracks[i] = null;
				}
			}
		}

		// Keyless animations pose nothing: applying marks the time each track has reached.
		public void Apply() {
			foreach (var current in tracks) {
				if (current != null) {
					current.LastTime = current.Time;
				}
			}
		}
	}
}
