// Stand-in for the Spine runtime's skeleton (SkeletonData, Bone, Slot, Skin, RegionAttachment, Skeleton, Event): one root bone, region attachments by skin, no drawing.
using System;
using System.Collections.Generic;

namespace Spine {
	public class SlotData {
		public string Name;
	}

	public class Event {
		public string Name;

		public override string ToString() {
			return Name;
		}
	}

	// A blank quad centred on its bone; its corners (bottom left, top left, top right, bottom right) follow the bone's scale and flip.
	public class RegionAttachment {
		public float Width, Height;

		public void ComputeWorldVertices(float x, float y, Bone bone, float[] worldVertices) {
			float w = Width / 2, h = Height / 2;
			float[] corners = { -w, -h, -w, h, w, h, w, -h };
			for (int i = 0; i < 8; i += 2) {
				worldVertices[i] = corners[i] * bone.M00 + x;
				worldVertices[i + 1] = corners[i + 1] * bone.M11 + y;
			}
		}
	}

	public class Skin {
		public string Name { get; private set; }
		readonly Dictionary<KeyValuePair<int, string>, RegionAttachment> attachments = new Dictionary<KeyValuePair<int, string>, RegionAttachment>();

		public Skin(string name) {
			Name = name;
		}

		public void AddAttachment(int slotIndex, string name, RegionAttachment attachment) {
			attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
		}

		public RegionAttachment GetAttachment(int slotIndex, string name) {
			RegionAttachment attachment;
			attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment);
			return attachment;
		}
	}

	public class SkeletonData {
		public List<SlotData> Slots = new List<SlotData>();
		public List<Skin> Skins = new List<Skin>();
		public Skin DefaultSkin;
		public List<Animation> Animations = new List<Animation>();

		public int FindSlotIndex(string name) { return Slots.FindIndex(s => s.Name == name); }
		public Skin FindSkin(string name) { return Skins.Find(s => s.Name == name); }
		public Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
	}

	// The root bone stays at the origin unturned: its world matrix is its scale, mirrored by the skeleton's flip.
	public class Bone {
		public float ScaleX = 1, ScaleY = 1;
		public float M00, M11;

		public void UpdateWorldTransform(bool flipX) {
			M00 = flipX ? -ScaleX : ScaleX;
			M11 = ScaleY;
		}
	}

	public class Slot {
		public SlotData Data { get; private set; }
		public Bone bone;
		public float R = 1, G = 1, B = 1, A = 1;
		public RegionAttachment Attachment;

		public Slot(SlotData data, Bone bone) {
			Data = data;
			this.bone = bone;
		}
	}

	public class Skeleton {
		public SkeletonData Data { get; private set; }
		public List<Slot> Slots = new List<Slot>();
		public Skin Skin { get; private set; }
		public float R = 1, G = 1, B = 1, A = 1;
		public bool FlipX;
		public Bone RootBone = new Bone();

		// Every slot starts empty on the root bone.
		public Skeleton(SkeletonData data) {
			Data = data;
			foreach (var slotData in data.Slots) {
				Slots.Add(new Slot(slotData, RootBone));
			}
		}

		public Slot FindSlot(string name) { return Slots.Find(s => s.Data.Name == name); }

		// The skin's attachment, else the default skin's.
		public RegionAttachment GetAttachment(string slotName, string attachmentName) {
			int index = Data.FindSlotIndex(slotName);
			if (index < 0) {
				return null;
			}
			var attachment = Skin == null ? null : Skin.GetAttachment(index, attachmentName);
			if (attachment == null && Data.DefaultSkin != null) {
				attachment = Data.DefaultSkin.GetAttachment(index, attachmentName);
			}
			return attachment;
		}

		public void SetSkin(string skinName) {
			var skin = Data.FindSkin(skinName);
			if (skin == null) {
				throw new ArgumentException("Skin not found: " + skinName);
			}
			Skin = skin;
		}

		public void UpdateWorldTransform() {
			RootBone.UpdateWorldTransform(FlipX);
		}
	}
}
