// Stand-in for UnityEngine.Object (Unity engine, not rebuilt): names, Instantiate (deep copy with remapped references), Destroy, find, null-equality of destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject or a Component can be copied here, and any other Object, such as a
			// Material, throws, whereas Unity's Instantiate clones any Object.
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			Engine.quiet++;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map, pairs);
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
				root.name = src.name + "(Clone)";
			}
			finally { Engine.quiet--; }
			Engine.Refresh(root);
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var d = new GameObject(s.name);
			if (s.transform.GetType() != typeof(Transform)) d.AddComponent(s.transform.GetType());
			map[s] = d;
			d.tag = s.tag; d.layer = s.layer; d.selfActive = s.selfActive;
			Transform st = s.transform, dt = d.transform;
			dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
			if (parent != null) { dt.parentTr = parent; parent.children.Add(dt); }
			map[st] = dt; pairs.Add(new KeyValuePair<Component, Component>(st, dt));
			for (int i = 1; i < s.comps.Count; i++)
			{
				Component sc = s.comps[i];
				if (sc.destroyed) continue;
				Component dc = d.AttachNew(sc.GetType());
				if (sc is Behaviour sb) ((Behaviour)dc).isEnabled = sb.isEnabled;
				map[sc] = dc; pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
			}
			foreach (Transform c in st.children.ToArray()) CloneTree(c.gameObject, dt, map, pairs);
			return d;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		// Fields the engine would serialize: every field of engine stand-in types, public or [SerializeField] fields of game types.
		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(t, out r)) return r;
			var list = new List<FieldInfo>();
			for (Type k = t; k != null && !engineBases.Contains(k); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050 // [NonSerialized] marks engine bookkeeping
					if (f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
					if (k.Assembly != typeof(Object).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					list.Add(f);
				}
			return fieldCache[t] = list.ToArray();
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(s.GetType()))
			{
				object v = f.GetValue(s);
				if (v is Object o) { Object m; f.SetValue(d, map.TryGetValue(o, out m) ? m : o); }
				else if (v is Array a)
				{
					var c = (Array)a.Clone();
					if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
						for (int i = 0; i < c.Length; i++) { Object m; if (c.GetValue(i) is Object e && map.TryGetValue(e, out m)) c.SetValue(m, i); }
					f.SetValue(d, c);
				}
				else if (v == null || v is string || f.FieldType.IsValueType) f.SetValue(d, v);
			}
		}

		public static void Destroy(Object obj)
		{
			if (Alive(obj)) Engine.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var c in Engine.FindAll(type)) return c;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (var c in Engine.FindAll(typeof(T))) r.Add((T)c);
			return r.ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
