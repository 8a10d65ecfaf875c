// Stand-in for the Spine runtime's Unity parts (SkeletonDataAsset, SkeletonAnimation): a skeleton posed by its animation state each frame, its region attachments built into the object's mesh.
using System.Collections.Generic;
using Spine;
using UnityEngine;

public class SkeletonDataAsset : UnityEngine.Object {
	public TextAsset skeletonJSON;
	// World units per exported pixel.
	public float scale = 0.01f;
	SkeletonData skeletonData;

	// Null (and logged unless quiet) when there is no skeleton JSON or it cannot be read.
	public SkeletonData GetSkeletonData(bool quiet) {
		if (skeletonData == null && skeletonJSON != null && skeletonJSON.text.Length > 0) {
			try {
				skeletonData = new SkeletonJson { Scale = scale }.ReadSkeletonData(skeletonJSON.text, skeletonJSON.name);
			} catch (System.Exception e) {
				if (!quiet) Debug.Log("[Spine] Error reading skeleton JSON " + skeletonJSON.name + ": " + e.Message);
			}
		} else if (skeletonData == null && !quiet) {
			Debug.Log("[Spine] Skeleton JSON missing for " + name);
		}
		return skeletonData;
	}
}

public class SkeletonAnimation : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public bool loop;
	public float timeScale = 1;
	public bool valid;
	public Skeleton skeleton;
	public Spine.AnimationState state;
	string _animationName;

	// Setting a new name starts that animation on track 0 (with the current `loop`); null or empty clears the track.
	public string animationName {
		get { return _animationName; }
		set {
			if (value == _animationName) return;
			_animationName = value;
			if (!valid) return;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, loop);
		}
	}

	protected virtual void Awake() {
		Initialize();
	}

	// Builds the skeleton (in its initial skin) and its animation state from the data asset; again only when overwrite is set.
	public virtual void Initialize(bool overwrite = false) {
		if (valid && !overwrite) return;
		valid = false;
		var data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
		if (data == null) return;
		skeleton = new Skeleton(data);
		if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") {
			skeleton.SetSkin(initialSkinName);
		}
		state = new Spine.AnimationState(data);
		valid = true;
		if (!string.IsNullOrEmpty(_animationName)) {
			state.SetAnimation(0, _animationName, loop);
		}
		skeleton.UpdateWorldTransform();
		UpdateMesh();
	}

	public virtual void Update() {
		Update(Time.deltaTime);
	}

	public virtual void Update(float deltaTime) {
		if (!valid) return;
		deltaTime *= timeScale;
		skeleton.Update(deltaTime);
		state.Update(deltaTime);
		state.Apply(skeleton);
		skeleton.UpdateWorldTransform();
		UpdateMesh();
	}

	// One quad per visible region attachment, in slot order, coloured by skeleton and slot.
	void UpdateMesh() {
		var vertices = new List<Vector3>();
		var colors = new List<Color>();
		var triangles = new List<int>();
		var world = new float[8];
		foreach (var slot in skeleton.Slots) {
			var region = slot.Attachment as RegionAttachment;
			if (region == null) continue;
			region.ComputeWorldVertices(skeleton.X, skeleton.Y, slot.bone, world);
			int first = vertices.Count;
			for (int i = 0; i < 8; i += 2) {
				vertices.Add(new Vector3(world[i], world[i + 1], 0));
				colors.Add(new Color(skeleton.R * slot.R, skeleton.G * slot.G, skeleton.B * slot.B, skeleton.A * slot.A));
			}
			triangles.AddRange(new[] { first, first + 1, first + 2, first + 2, first + 3, first });
		}
		var filter = GetComponent<MeshFilter>();
		if (filter == null) filter = gameObject.AddComponent<MeshFilter>();
		var mesh = filter.mesh;
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.colors = colors.ToArray();
		mesh.triangles = triangles.ToArray();
	}
}
