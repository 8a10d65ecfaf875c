// Stand-in for the Spine runtime's SkeletonJson: reads skeleton data exported as JSON (bones, slots, region attachments, events, animations).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Spine {
	public class SkeletonJson {
		// Lengths and positions are multiplied by Scale (pixels to world units).
		public float Scale = 1;

		public SkeletonData ReadSkeletonData(string json, string name) {
			var root = Json.Deserialize(json) as Dictionary<string, object>;
			if (root == null) {
				throw new ArgumentException("Invalid skeleton JSON: " + name);
			}
			var data = new SkeletonData { Name = name };
			foreach (Dictionary<string, object> map in List(root, "bones")) {
				var parentName = Text(map, "parent");
				var parent = parentName == null ? null : data.FindBone(parentName);
				if (parentName != null && parent == null) {
					throw new ArgumentException("Parent bone not found: " + parentName);
				}
				data.Bones.Add(new BoneData {
					Name = Text(map, "name"), Parent = parent,
					Length = Number(map, "length", 0) * Scale, X = Number(map, "x", 0) * Scale, Y = Number(map, "y", 0) * Scale,
					Rotation = Number(map, "rotation", 0), ScaleX = Number(map, "scaleX", 1), ScaleY = Number(map, "scaleY", 1)
				});
			}
			foreach (Dictionary<string, object> map in List(root, "slots")) {
				var bone = data.FindBone(Text(map, "bone"));
				if (bone == null) {
					throw new ArgumentException("Slot bone not found: " + Text(map, "bone"));
				}
				var slot = new SlotData { Name = Text(map, "name"), BoneData = bone, AttachmentName = Text(map, "attachment") };
				var color = Color(Text(map, "color"));
				slot.R = color[0]; slot.G = color[1]; slot.B = color[2]; slot.A = color[3];
				data.Slots.Add(slot);
			}
			foreach (var skinPair in Map(root, "skins")) {
				var skin = new Skin(skinPair.Key);
				foreach (var slotPair in (Dictionary<string, object>)skinPair.Value) {
					int slotIndex = data.FindSlotIndex(slotPair.Key);
					foreach (var attachmentPair in (Dictionary<string, object>)slotPair.Value) {
						var attachment = ReadAttachment(attachmentPair.Key, (Dictionary<string, object>)attachmentPair.Value);
						if (attachment != null) {
							skin.AddAttachment(slotIndex, attachmentPair.Key, attachment);
						}
					}
				}
				data.Skins.Add(skin);
				if (skin.Name == "default") {
					data.DefaultSkin = skin;
				}
			}
			foreach (var pair in Map(root, "events")) {
				var map = (Dictionary<string, object>)pair.Value;
				data.Events.Add(new EventData { Name = pair.Key, Int = (int)Number(map, "int", 0), Float = Number(map, "float", 0), String = Text(map, "string") });
			}
			foreach (var pair in Map(root, "animations")) {
				data.Animations.Add(ReadAnimation(pair.Key, (Dictionary<string, object>)pair.Value, data));
			}
			return data;
		}

		// Only region attachments are read (the default type); other kinds are left out.
		Attachment ReadAttachment(string name, Dictionary<string, object> map) {
			if ((Text(map, "type") ?? "region") != "region") {
				return null;
			}
			var region = new RegionAttachment(name) {
				Path = Text(map, "name") ?? name,
				X = Number(map, "x", 0) * Scale, Y = Number(map, "y", 0) * Scale, Rotation = Number(map, "rotation", 0),
				ScaleX = Number(map, "scaleX", 1), ScaleY = Number(map, "scaleY", 1),
				Width = Number(map, "width", 32) * Scale, Height = Number(map, "height", 32) * Scale
			};
			region.UpdateOffset();
			return region;
		}

		Animation ReadAnimation(string name, Dictionary<string, object> map, SkeletonData data) {
			var animation = new Animation(name);
			float duration = 0;
			Func<List<object>, float[]> times = keys => {
				var t = keys.Select(k => Number((Dictionary<string, object>)k, "time", 0)).ToArray();
				duration = Math.Max(duration, t.Length == 0 ? 0 : t.Max());
				return t;
			};
			foreach (var bonePair in Map(map, "bones")) {
				int boneIndex = data.FindBoneIndex(bonePair.Key);
				if (boneIndex < 0) {
					throw new ArgumentException("Bone not found: " + bonePair.Key);
				}
				foreach (var timelinePair in (Dictionary<string, object>)bonePair.Value) {
					var keys = ((List<object>)timelinePair.Value).Cast<Dictionary<string, object>>().ToList();
					Action<Skeleton, float[]> set;
					float[][] values;
					switch (timelinePair.Key) {
					case "rotate":
						values = keys.Select(k => new[] { Number(k, "angle", 0) }).ToArray();
						set = (s, v) => s.Bones[boneIndex].Rotation = s.Bones[boneIndex].Data.Rotation + v[0];
						break;
					case "translate":
						values = keys.Select(k => new[] { Number(k, "x", 0) * Scale, Number(k, "y", 0) * Scale }).ToArray();
						set = (s, v) => { var b = s.Bones[boneIndex]; b.X = b.Data.X + v[0]; b.Y = b.Data.Y + v[1]; };
						break;
					case "scale":
						values = keys.Select(k => new[] { Number(k, "x", 1), Number(k, "y", 1) }).ToArray();
						set = (s, v) => { var b = s.Bones[boneIndex]; b.ScaleX = b.Data.ScaleX * v[0]; b.ScaleY = b.Data.ScaleY * v[1]; };
						break;
					default:
						throw new ArgumentException("Invalid timeline type for a bone: " + timelinePair.Key);
					}
					animation.Timelines.Add(new ValueTimeline(times(keys.Cast<object>().ToList()), values, timelinePair.Key == "rotate", set));
				}
			}
			foreach (var slotPair in Map(map, "slots")) {
				int slotIndex = data.FindSlotIndex(slotPair.Key);
				if (slotIndex < 0) {
					throw new ArgumentException("Slot not found: " + slotPair.Key);
				}
				foreach (var timelinePair in (Dictionary<string, object>)slotPair.Value) {
					var keys = (List<object>)timelinePair.Value;
					var maps = keys.Cast<Dictionary<string, object>>();
					if (timelinePair.Key == "attachment") {
						animation.Timelines.Add(new AttachmentTimeline(slotIndex, times(keys), maps.Select(k => Text(k, "name")).ToArray()));
					} else if (timelinePair.Key == "color") {
						Action<Skeleton, float[]> set = (s, v) => { var slot = s.Slots[slotIndex]; slot.R = v[0]; slot.G = v[1]; slot.B = v[2]; slot.A = v[3]; };
						animation.Timelines.Add(new ValueTimeline(times(keys), maps.Select(k => Color(Text(k, "color"))).ToArray(), false, set));
					}
				}
			}
			var eventKeys = List(map, "events");
			if (eventKeys.Count > 0) {
				var keyed = eventKeys.Cast<Dictionary<string, object>>().Select(k => {
					var eventData = data.FindEvent(Text(k, "name"));
					if (eventData == null) {
						throw new ArgumentException("Event not found: " + Text(k, "name"));
					}
					return new Event(eventData) {
						Int = (int)Number(k, "int", eventData.Int), Float = Number(k, "float", eventData.Float), String = Text(k, "string") ?? eventData.String
					};
				}).ToArray();
				animation.Timelines.Add(new EventTimeline(times(eventKeys), keyed));
			}
			animation.Duration = duration;
			return animation;
		}

		static List<object> List(Dictionary<string, object> map, string key) {
			object value;
			return map.TryGetValue(key, out value) && value is List<object> ? (List<object>)value : new List<object>();
		}

		static Dictionary<string, object> Map(Dictionary<string, object> map, string key) {
			object value;
			return map.TryGetValue(key, out value) && value is Dictionary<string, object> ? (Dictionary<string, object>)value : new Dictionary<string, object>();
		}

		static string Text(Dictionary<string, object> map, string key) {
			object value;
			return map.TryGetValue(key, out value) ? value as string : null;
		}

		static float Number(Dictionary<string, object> map, string key, float defaultValue) {
			object value;
			return map.TryGetValue(key, out value) && value != null ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		// "rrggbbaa" hex; white when absent.
		static float[] Color(string hex) {
			var color = new float[] { 1, 1, 1, 1 };
			for (int i = 0; hex != null && i < 4 && i * 2 + 2 <= hex.Length; i++) {
				color[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
			}
			return color;
		}
	}
}
