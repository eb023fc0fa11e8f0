// Stand-in for UnityEngine.GameObject (Unity engine, not rebuilt): name, tag, layer, activity, components, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool selfActive = true, isPrefab, keep;
		/// <summary>
		/// Any string can be assigned to tag in this stub, whereas Unity throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentTr) if (!t.go.selfActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Engine.Refresh(this);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && typeof(Component).IsAssignableFrom(rc.m_Type0) && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = AttachNew(type);
			if (c is Behaviour b && !Engine.Dormant(this)) Engine.Sync(b, activeInHierarchy);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Creates and attaches a component without life-cycle calls; a Transform type replaces the current transform.
		internal Component AttachNew(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is Transform nt)
			{
				Transform old = tr;
				nt.lp = old.lp; nt.lr = old.lr; nt.ls = old.ls; nt.parentTr = old.parentTr; nt.children.AddRange(old.children);
				foreach (var ch in nt.children) ch.parentTr = nt;
				if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = nt;
				old.destroyed = true;
				comps[0] = nt; tr = nt;
				return nt;
			}
			comps.Add(c);
			if (c is Collider col) Engine.colliders.Add(col);
			if (c is Rigidbody rb) Engine.bodies.Add(rb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { foreach (var c in comps) if (!c.destroyed && c is T t) return t; return default(T); }
		// The object itself is always searched; its children only while active.
		public T GetComponentInChildren<T>()
		{
			T r = GetComponent<T>();
			if (r != null) return r;
			foreach (var ch in tr.children)
				if (ch.go.selfActive && (r = ch.go.GetComponentInChildren<T>()) != null) return r;
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string first = name.TrimStart('/'), rest = null;
			int i = first.IndexOf('/');
			if (i >= 0) { rest = first.Substring(i + 1); first = first.Substring(0, i); }
			foreach (var go in Engine.objects)
			{
				if (go.destroyed || go.isPrefab || go.name != first || !go.activeInHierarchy) continue;
				if (rest == null) return go;
				Transform t = go.tr.Find(rest);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
	}
}
