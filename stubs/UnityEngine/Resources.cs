// Stand-in for UnityEngine.Resources (Unity engine, not rebuilt): any path gives a blank placeholder asset of the asked type, named after the path.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// Models are blank prefabs: a root named after the path holding one child with a skinned mesh renderer.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string key = type.FullName + ":" + path;
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Engine.quiet++;
				try
				{
					var root = new GameObject(path);
					root.keep = true;
					Engine.MarkPrefab(root);
					var model = new GameObject("Model");
					model.transform.SetParent(root.transform, false);
					var mesh = new Mesh();
					mesh.name = path;
					model.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
					o = type == typeof(GameObject) ? root : (Find(root, type) ?? root.AddComponent(type));
				}
				finally { Engine.quiet--; }
			}
			else
			{
				o = (Object)RuntimeHelpers.GetUninitializedObject(type);
				o.name = path;
			}
			return loaded[key] = o;
		}

		static Component Find(GameObject go, Type type)
		{
			Component c = go.GetComponent(type);
			for (int i = 0; c == null && i < go.tr.children.Count; i++) c = Find(go.tr.children[i].go, type);
			return c;
		}
	}
}
