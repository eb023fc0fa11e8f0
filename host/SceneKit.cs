// Scene building kit for the host: the engine's scene files are not rebuilt, so scenes are made in code
// from blank placeholder objects named the way the game's code finds them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class SceneKit
	{
		public static GameObject Obj(string name, Transform parent = null, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent);
			foreach (Type t in components)
				Add(go, t);
			return go;
		}

		public static GameObject Prefab(string name, params Type[] components)
		{
			return EngineHost.MakePrefab(Obj(name, null, components));
		}

		// Adds a component of type t (an abstract type gets its first concrete kind); Transform is already there.
		public static Component Add(GameObject go, Type t)
		{
			Component c = go.GetComponent(t);
			if (c != null && typeof(Transform).IsAssignableFrom(t))
				return c;
			if (t.IsAbstract)
				t = Array.Find(t.Assembly.GetTypes(), x => t.IsAssignableFrom(x) && !x.IsAbstract);
			c = go.AddComponent(t);
			if (t == typeof(Button)) {
				if (go.GetComponent<Image>() == null)
					go.AddComponent<Image>();
				Obj("Text", go.transform, typeof(Text));
			}
			return c;
		}

		// Fills the null inspector fields of c with placeholders named FIELD / FIELD_i, parented by name prefix.
		public static void Fill(Component c, Transform root, Dictionary<string, int> lengths = null)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly
						&& !Array.Exists(f.GetCustomAttributes(true), a => a.GetType().Name == "HideInInspector"))
						fields.Add(f);
			Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
			List<KeyValuePair<string, GameObject>> order = new List<KeyValuePair<string, GameObject>>();
			foreach (FieldInfo f in fields) {
				object v = f.GetValue(c);
				Type ft = f.FieldType;
				if (v != null) {
					GameObject held = v as GameObject ?? (v as Component)?.gameObject;
					if (held != null)
						made[f.Name] = held;
					continue;
				}
				if (ft.IsArray && (IsSceneType(ft.GetElementType()) || IsAsset(ft.GetElementType()))) {
					int n = 0;
					if (lengths != null)
						lengths.TryGetValue(f.Name, out n);
					Array a = Array.CreateInstance(ft.GetElementType(), n);
					for (int i = 0; i < n; i++) {
						if (IsAsset(ft.GetElementType())) {
							a.SetValue(Asset(ft.GetElementType(), f.Name + "_" + i), i);
							continue;
						}
						GameObject go = Obj(f.Name + "_" + i);
						order.Add(new KeyValuePair<string, GameObject>(f.Name, go));
						a.SetValue(Value(go, ft.GetElementType()), i);
					}
					f.SetValue(c, a);
				} else if (IsSceneType(ft)) {
					GameObject go = Obj(f.Name);
					made[f.Name] = go;
					order.Add(new KeyValuePair<string, GameObject>(f.Name, go));
					f.SetValue(c, Value(go, ft));
				} else if (IsAsset(ft)) {
					f.SetValue(c, Asset(ft, f.Name));
				}
			}
			foreach (KeyValuePair<string, GameObject> p in order) {
				Transform parent = root;
				string[] parts = p.Key.Split('_');
				for (int k = parts.Length - 1; k > 0; k--) {
					GameObject up;
					if (made.TryGetValue(string.Join("_", parts, 0, k), out up) && up != p.Value) {
						parent = up.transform;
						break;
					}
				}
				if (parent != null)
					p.Value.transform.SetParent(parent);
			}
		}

		static bool IsSceneType(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		// Art the scene would hold (material, sprite, clip...): a blank asset named after its field.
		static bool IsAsset(Type t)
		{
			return typeof(UnityEngine.Object).IsAssignableFrom(t) && !IsSceneType(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null;
		}

		static UnityEngine.Object Asset(Type t, string name)
		{
			UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
			asset.name = name;
			return asset;
		}

		// Puts the objects (GameObjects or components) under parent, in the order given.
		public static void Put(object parent, params object[] items)
		{
			foreach (object o in items)
				Go(o).transform.SetParent(Go(parent).transform);
		}

		// Builds the objects inactive, the way the scene holds them until the code opens them.
		public static void Off(params object[] items)
		{
			foreach (object o in items)
				Go(o).SetActive(false);
		}

		// The notices object and the windows RZ_Notification finds by name under itself; tops are its top counters.
		public static void Notifications(params string[] tops)
		{
			Transform n = Obj("Notifications", null, typeof(RZ_Notification)).transform;
			Off(Obj("Blackfade_WALL", n, typeof(Image)));
			foreach (string top in tops)
				Off(Obj("text", Obj(top, n).transform, typeof(Text)).transform.parent);
			GameObject error = Obj("Center_ERROR_Notification", n);
			Obj("text", error.transform, typeof(Text));
			Obj("Button", error.transform, typeof(Button)).GetComponentInChildren<Text>().text = "OK";
			GameObject yesno = Obj("Center_YESNO_Notification", n);
			Obj("text", yesno.transform, typeof(Text));
			Obj("Button_YES", yesno.transform, typeof(Button)).GetComponentInChildren<Text>().text = "Yes";
			Obj("Button_NO", yesno.transform, typeof(Button)).GetComponentInChildren<Text>().text = "No";
			Off(error, yesno);
		}

		public static GameObject Go(object o)
		{
			return o as GameObject ?? ((Component)o).gameObject;
		}

		static object Value(GameObject go, Type t)
		{
			return t == typeof(GameObject) ? (object)go : Add(go, t);
		}
	}
}
