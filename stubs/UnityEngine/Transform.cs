// Stand-in for UnityEngine.Transform (Unity engine, not rebuilt): hierarchy, local/world position (world = parent world + local), rotation, scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, which applies the parent's rotation and scale, world position here is only the
	/// parent's world position plus localPosition, so children of a rotated or scaled parent keep
	/// unrotated, unscaled offsets; world rotation and lossyScale do combine through the parents.
	/// </summary>
	public class Transform : Component
	{
		[NonSerialized] internal Vector3 lp, ls = new Vector3(1, 1, 1);
		[NonSerialized] internal Quaternion lr = Quaternion.identity;
		[NonSerialized] internal Transform parentTr;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null)
			{
				p.children.Add(this);
				if (p.go.isPrefab) Engine.MarkPrefab(go);
			}
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
				ls = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
			}
			Engine.Refresh(go);
		}

		public void DetachChildren()
		{
			foreach (var c in children.ToArray()) c.SetParent(null, true);
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
				if ((t = next) == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 position
		{
			get { return parentTr == null ? lp : parentTr.position + lp; }
			set { lp = parentTr == null ? value : value - parentTr.position; }
		}
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Quaternion rotation
		{
			get { return parentTr == null ? lr : parentTr.rotation * lr; }
			set { Quaternion p = parentTr == null ? Quaternion.identity : parentTr.rotation; lr = new Quaternion(-p.x, -p.y, -p.z, p.w) * value; }
		}
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		internal Vector3 lossyScale
		{
			get
			{
				if (parentTr == null) return ls;
				Vector3 p = parentTr.lossyScale;
				return new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z);
			}
		}

		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
	}
}
