// Stand-in for Unity engine animation, audio, particle, light, camera and rendering components and assets
// (Unity engine, not rebuilt): placeholders that keep the values the scripts set; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo { }

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public int layerCount = 1;
		public RuntimeAnimatorController runtimeAnimatorController;
		// Parameter values by name (bools as 0/1); a copy made by Instantiate starts with none set.
		Dictionary<string, float> parameters;
		float[] layerWeights = new float[0];

		Dictionary<string, float> Params { get { return parameters ?? (parameters = new Dictionary<string, float>()); } }
		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name) h = h * 31 + c;
			return h;
		}
		/// <summary>
		/// Any parameter name is accepted and stored here, whereas Unity logs a warning when the
		/// controller has no parameter of that name.
		/// </summary>
		public void SetBool(string name, bool value) { Params[name] = value ? 1f : 0f; }
		public void SetFloat(string name, float value) { Params[name] = value; }
		public void SetInteger(string name, int value) { Params[name] = value; }
		public void SetLayerWeight(int layer, float weight)
		{
			if (layer < 0 || layer >= layerCount) { Debug.LogError("Invalid Layer Index '" + layer + "'"); return; }
			if (layerWeights.Length < layerCount) System.Array.Resize(ref layerWeights, layerCount);
			layerWeights[layer] = weight;
		}
		/// <summary>
		/// An empty state info is always returned here, whereas Unity describes the state the layer
		/// is actually playing.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public void StopPlayback() { }
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		/// <summary>
		/// In this stub isPlaying is a settable field that changes only through these calls, so it
		/// never turns false by itself; in Unity it is read-only and goes false when the clip ends.
		/// </summary>
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		// The enabled camera tagged "MainCamera".
		public static Camera main
		{
			get {
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		internal Renderer instanceOf;
		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; name = source.name; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		internal MeshFilter instanceOf;
		internal Mesh Copy()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(),
				uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone() };
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		// Reading mesh gives this filter its own copy of the shared mesh, once.
		public Mesh mesh
		{
			get {
				if (sharedMesh == null || sharedMesh.instanceOf != this) {
					sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
					sharedMesh.instanceOf = this;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; if (value != null) value.instanceOf = this; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		// Reading material gives this renderer its own copy of the shared material, once.
		public Material material
		{
			get {
				if (sharedMaterial != null && sharedMaterial.instanceOf != this) {
					sharedMaterial = new Material(sharedMaterial);
					sharedMaterial.instanceOf = this;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; if (value != null) value.instanceOf = this; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f);
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogStartDistance = 0f, fogEndDistance = 300f;
		public static Color ambientSkyColor, ambientEquatorColor, ambientGroundColor;
		public static float ambientIntensity = 1f;
	}
}
