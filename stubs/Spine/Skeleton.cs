// Stand-in for the Spine runtime's skeleton (SkeletonData, Bone, Slot, Skin, RegionAttachment, Skeleton, Event): setup pose and world transforms, no drawing.
using System;
using System.Collections.Generic;

namespace Spine {
	public class BoneData {
		public string Name;
		public BoneData Parent;
		public float Length, X, Y, Rotation, ScaleX = 1, ScaleY = 1;
	}

	public class SlotData {
		public string Name;
		public BoneData BoneData;
		public float R = 1, G = 1, B = 1, A = 1;
		public string AttachmentName;
	}

	public class EventData {
		public string Name;
		public int Int;
		public float Float;
		public string String;
	}

	public class Event {
		public EventData Data { get; private set; }
		public int Int;
		public float Float;
		public string String;

		public Event(EventData data) {
			Data = data;
			Int = data.Int;
			Float = data.Float;
			String = data.String;
		}

		public override string ToString() {
			return Data.Name;
		}
	}

	public abstract class Attachment {
		public string Name { get; private set; }

		protected Attachment(string name) {
			Name = name;
		}

		public override string ToString() {
			return Name;
		}
	}

	// A textured quad placed in its bone's space; its corners (bottom left, top left, top right, bottom right) follow the bone.
	public class RegionAttachment : Attachment {
		public string Path;
		public float X, Y, Rotation, ScaleX = 1, ScaleY = 1, Width, Height;
		readonly float[] offset = new float[8];

		public RegionAttachment(string name) : base(name) {
		}

		public void UpdateOffset() {
			float w = Width * ScaleX / 2, h = Height * ScaleY / 2;
			float radians = Rotation * (float)Math.PI / 180, cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			float[] corners = { -w, -h, -w, h, w, h, w, -h };
			for (int i = 0; i < 8; i += 2) {
				offset[i] = corners[i] * cos - corners[i + 1] * sin + X;
				offset[i + 1] = corners[i] * sin + corners[i + 1] * cos + Y;
			}
		}

		public void ComputeWorldVertices(float x, float y, Bone bone, float[] worldVertices) {
			x += bone.WorldX;
			y += bone.WorldY;
			for (int i = 0; i < 8; i += 2) {
				worldVertices[i] = offset[i] * bone.M00 + offset[i + 1] * bone.M01 + x;
				worldVertices[i + 1] = offset[i] * bone.M10 + offset[i + 1] * bone.M11 + y;
			}
		}
	}

	public class Skin {
		public string Name { get; private set; }
		readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

		public Skin(string name) {
			Name = name;
		}

		public void AddAttachment(int slotIndex, string name, Attachment attachment) {
			attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
		}

		public Attachment GetAttachment(int slotIndex, string name) {
			Attachment attachment;
			attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment);
			return attachment;
		}
	}

	public class SkeletonData {
		public string Name;
		public List<BoneData> Bones = new List<BoneData>();
		public List<SlotData> Slots = new List<SlotData>();
		public List<Skin> Skins = new List<Skin>();
		public Skin DefaultSkin;
		public List<EventData> Events = new List<EventData>();
		public List<Animation> Animations = new List<Animation>();

		public BoneData FindBone(string name) { return Bones.Find(b => b.Name == name); }
		public int FindBoneIndex(string name) { return Bones.FindIndex(b => b.Name == name); }
		public int FindSlotIndex(string name) { return Slots.FindIndex(s => s.Name == name); }
		public Skin FindSkin(string name) { return Skins.Find(s => s.Name == name); }
		public EventData FindEvent(string name) { return Events.Find(e => e.Name == name); }
		public Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
	}

	public class Bone {
		public BoneData Data { get; private set; }
		public Bone Parent { get; private set; }
		public float X, Y, Rotation, ScaleX, ScaleY;
		public float M00, M01, M10, M11, WorldX, WorldY;

		public Bone(BoneData data, Bone parent) {
			Data = data;
			Parent = parent;
			SetToSetupPose();
		}

		public void SetToSetupPose() {
			X = Data.X;
			Y = Data.Y;
			Rotation = Data.Rotation;
			ScaleX = Data.ScaleX;
			ScaleY = Data.ScaleY;
		}

		// World matrix = parent's world matrix (or the flips, for the root) times this bone's local rotation and scale.
		public void UpdateWorldTransform(bool flipX, bool flipY) {
			float radians = Rotation * (float)Math.PI / 180, cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			float a = cos * ScaleX, b = -sin * ScaleY, c = sin * ScaleX, d = cos * ScaleY;
			if (Parent == null) {
				float fx = flipX ? -1 : 1, fy = flipY ? -1 : 1;
				WorldX = X * fx;
				WorldY = Y * fy;
				M00 = a * fx; M01 = b * fx; M10 = c * fy; M11 = d * fy;
			} else {
				var p = Parent;
				WorldX = X * p.M00 + Y * p.M01 + p.WorldX;
				WorldY = X * p.M10 + Y * p.M11 + p.WorldY;
				M00 = p.M00 * a + p.M01 * c; M01 = p.M00 * b + p.M01 * d;
				M10 = p.M10 * a + p.M11 * c; M11 = p.M10 * b + p.M11 * d;
			}
		}
	}

	public class Slot {
		public SlotData Data { get; private set; }
		public Bone bone;
		public float R, G, B, A;
		public Attachment Attachment;

		public Slot(SlotData data, Bone bone) {
			Data = data;
			this.bone = bone;
		}
	}

	public class Skeleton {
		public SkeletonData Data { get; private set; }
		public List<Bone> Bones = new List<Bone>();
		public List<Slot> Slots = new List<Slot>();
		public Skin Skin { get; private set; }
		public float R = 1, G = 1, B = 1, A = 1;
		public float X, Y, Time;
		public bool FlipX, FlipY;

		public Bone RootBone { get { return Bones.Count == 0 ? null : Bones[0]; } }

		public Skeleton(SkeletonData data) {
			Data = data;
			foreach (var boneData in data.Bones) {
				Bones.Add(new Bone(boneData, boneData.Parent == null ? null : Bones[data.Bones.IndexOf(boneData.Parent)]));
			}
			foreach (var slotData in data.Slots) {
				Slots.Add(new Slot(slotData, Bones[data.Bones.IndexOf(slotData.BoneData)]));
			}
			SetSlotsToSetupPose();
		}

		public Bone FindBone(string name) { return Bones.Find(b => b.Data.Name == name); }
		public Slot FindSlot(string name) { return Slots.Find(s => s.Data.Name == name); }

		// The skin's attachment, else the default skin's.
		public Attachment GetAttachment(int slotIndex, string attachmentName) {
			var attachment = Skin == null ? null : Skin.GetAttachment(slotIndex, attachmentName);
			if (attachment == null && Data.DefaultSkin != null) {
				attachment = Data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
			}
			return attachment;
		}

		public Attachment GetAttachment(string slotName, string attachmentName) {
			int index = Data.FindSlotIndex(slotName);
			return index < 0 ? null : GetAttachment(index, attachmentName);
		}

		public void SetSkin(string skinName) {
			var skin = Data.FindSkin(skinName);
			if (skin == null) {
				throw new ArgumentException("Skin not found: " + skinName);
			}
			Skin = skin;
			SetSlotsToSetupPose();
		}

		public void SetToSetupPose() {
			SetBonesToSetupPose();
			SetSlotsToSetupPose();
		}

		public void SetBonesToSetupPose() {
			foreach (var bone in Bones) {
				bone.SetToSetupPose();
			}
		}

		public void SetSlotsToSetupPose() {
			for (int i = 0; i < Slots.Count; i++) {
				var slot = Slots[i];
				slot.R = slot.Data.R;
				slot.G = slot.Data.G;
				slot.B = slot.Data.B;
				slot.A = slot.Data.A;
				slot.Attachment = slot.Data.AttachmentName == null ? null : GetAttachment(i, slot.Data.AttachmentName);
			}
		}

		public void UpdateWorldTransform() {
			foreach (var bone in Bones) {
				bone.UpdateWorldTransform(FlipX, FlipY);
			}
		}

		public void Update(float delta) {
			Time += delta;
		}
	}
}
