// Stand-in for the Unity engine's Transform and RectTransform: hierarchy and local/world placement (no layout engine).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal virtual void CopyFrom(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }
		internal void TakeOver(Transform old) {
			CopyFrom(old);
			parentT = old.parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children) c.parentT = this;
			old.destroyed = true;
		}

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays = true) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			gameObject.Refresh();
		}
		static float Div(float a, float b) => b == 0f ? a : a / b;

		public Transform root => parentT == null ? this : parentT.root;
		public bool IsChildOf(Transform p) => this == p || (parentT != null && parentT.IsChildOf(p));
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == part); if (t == null) return null; }
			return t;
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		internal override void CopyFrom(Transform t) {
			base.CopyFrom(t);
			if (t is RectTransform r) sizeDelta = r.sizeDelta;
		}
		// Anchors are not modelled: the rect is sizeDelta around the centre.
		public void GetWorldCorners(Vector3[] corners) {
			float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
			corners[0] = TransformPoint(new Vector3(-w, -h));
			corners[1] = TransformPoint(new Vector3(-w, h));
			corners[2] = TransformPoint(new Vector3(w, h));
			corners[3] = TransformPoint(new Vector3(w, -h));
		}
	}
}
