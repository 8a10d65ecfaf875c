// Stand-in for the Spine runtime's animations (Animation, timelines, AnimationState, TrackEntry): keys are interpolated linearly, tracks are not mixed.
using System;
using System.Collections.Generic;

namespace Spine {
	public abstract class Timeline {
		public abstract void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events);
	}

	// Keys of one or more numbers, interpolated linearly between frames; before the first key nothing changes.
	public class ValueTimeline : Timeline {
		readonly float[] times;
		readonly float[][] values;
		readonly bool angle;
		readonly Action<Skeleton, float[]> set;

		public ValueTimeline(float[] times, float[][] values, bool angle, Action<Skeleton, float[]> set) {
			this.times = times;
			this.values = values;
			this.angle = angle;
			this.set = set;
		}

		public override void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events) {
			if (times.Length == 0 || time < times[0]) {
				return;
			}
			int frame = Array.FindLastIndex(times, t => t <= time);
			if (frame == times.Length - 1) {
				set(skeleton, values[frame]);
				return;
			}
			float percent = (time - times[frame]) / (times[frame + 1] - times[frame]);
			var from = values[frame];
			var result = new float[from.Length];
			for (int i = 0; i < from.Length; i++) {
				float delta = values[frame + 1][i] - from[i];
				if (angle) {
					// The shorter way round.
					delta = ((delta % 360) + 540) % 360 - 180;
				}
				result[i] = from[i] + delta * percent;
			}
			set(skeleton, result);
		}
	}

	// Attachment keys are stepped: the last key at or before the time holds.
	public class AttachmentTimeline : Timeline {
		readonly int slotIndex;
		readonly float[] times;
		readonly string[] names;

		public AttachmentTimeline(int slotIndex, float[] times, string[] names) {
			this.slotIndex = slotIndex;
			this.times = times;
			this.names = names;
		}

		public override void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events) {
			int frame = Array.FindLastIndex(times, t => t <= time);
			if (frame >= 0) {
				skeleton.Slots[slotIndex].Attachment = names[frame] == null ? null : skeleton.GetAttachment(slotIndex, names[frame]);
			}
		}
	}

	// Fires the events keyed after lastTime up to and including time; a time below lastTime means the loop wrapped.
	public class EventTimeline : Timeline {
		readonly float[] times;
		readonly Event[] keyed;

		public EventTimeline(float[] times, Event[] keyed) {
			this.times = times;
			this.keyed = keyed;
		}

		public override void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events) {
			for (int i = 0; i < times.Length; i++) {
				bool fires = lastTime <= time ? times[i] > lastTime && times[i] <= time : times[i] > lastTime || times[i] <= time;
				if (fires) {
					events.Add(keyed[i]);
				}
			}
		}
	}

	public class Animation {
		public string Name { get; private set; }
		public float Duration;
		public List<Timeline> Timelines = new List<Timeline>();

		public Animation(string name) {
			Name = name;
		}

		public void Apply(Skeleton skeleton, float lastTime, float time, bool loop, List<Event> events) {
			if (loop && Duration != 0) {
				time %= Duration;
				if (lastTime > 0) lastTime %= Duration;
			}
			foreach (var timeline in Timelines) {
				timeline.Apply(skeleton, lastTime, time, events);
			}
		}
	}

	public class TrackEntry {
		public Animation Animation;
		public bool Loop;
		public float Time, Delay, TimeScale = 1;
		public float LastTime = -1;
		public float EndTime { get { return Animation.Duration; } }
		internal TrackEntry next;

		public override string ToString() {
			return Animation.Name;
		}
	}

	public class AnimationState {
		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<Event> events = new List<Event>();
		public float TimeScale = 1;

		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public event EventDelegate Event;

		public AnimationState(SkeletonData data) {
			this.data = data;
		}

		public TrackEntry GetCurrent(int trackIndex) {
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTrack(int trackIndex) {
			if (trackIndex < tracks.Count) {
				tracks[trackIndex] = null;
			}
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

		public void Update(float delta) {
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++) {
				var current = tracks[i];
				if (current == null) {
					continue;
				}
				current.Time += delta * current.TimeScale;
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

		public void Apply(Skeleton skeleton) {
			for (int i = 0; i < tracks.Count; i++) {
				var current = tracks[i];
				if (current == null) {
					continue;
				}
				float time = current.Loop ? current.Time : Math.Min(current.Time, current.EndTime);
				float lastTime = current.Loop ? current.LastTime : Math.Min(current.LastTime, current.EndTime);
				current.Animation.Apply(skeleton, lastTime, time, current.Loop, events);
				foreach (var e in events.ToArray()) {
					if (Event != null) Event(this, i, e);
				}
				events.Clear();
				current.LastTime = current.Time;
			}
		}
	}
}
