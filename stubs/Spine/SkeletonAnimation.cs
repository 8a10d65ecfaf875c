// Stand-in for the Spine runtime's Unity parts (SkeletonDataAsset, SkeletonAnimation): a skeleton whose animation state runs each frame, its region attachments built into the object's mesh.
using System.Collections.Generic;
using Spine;
using UnityEngine;

public class SkeletonDataAsset : UnityEngine.Object {
	public SkeletonData skeletonData;
}

public class SkeletonAnimation : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public bool loop;
	public Skeleton skeleton;
	public Spine.AnimationState state;

	// Starts the named animation on track 0 (with the current `loop`).
	public string animationName {
		set { state.SetAnimation(0, value, loop); }
	}

	// Builds the animation state and the skeleton (in its initial skin) from the data asset.
	public void Initialize() {
		var data = skeletonDataAsset.skeletonData;
		state = new Spine.AnimationState(data);
		skeleton = new Skeleton(data);
		if (!string.IsNullOrEmpty(initialSkinName)) {
			skeleton.SetSkin(initialSkinName);
		}
	}

	public void Update() {
		state.Update(Time.deltaTime);
		state.Apply();
		skeleton.UpdateWorldTransform();
		// The mesh holds the corners of each visible region attachment, in slot order; only its bounds are read.
		var vertices = new List<Vector3>();
		var world = new float[8];
		foreach (var slot in skeleton.Slots) {
			if (slot.Attachment == null) continue;
			slot.Attachment.ComputeWorldVertices(0, 0, slot.bone, world);
			for (int i = 0; i < 8; i += 2) {
				vertices.Add(new Vector3(world[i], world[i + 1], 0));
			}
		}
		GetComponent<MeshFilter>().mesh.vertices = vertices.ToArray();
	}
}
