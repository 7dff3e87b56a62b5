// Engine stand-in: what draws or sounds. Nothing is drawn or heard; these keep the values that the
// scripts set and read back. Cameras do their projection maths for a 1280x720 screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Texture : Object { }
	public partial class Texture2D : Texture
	{
		/// <summary>
		/// The width and height are ignored in this stub, unlike Unity, where they set the size of
		/// the new texture.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it loads every shader ahead of use.
		/// </summary>
		public static void WarmupAllShaders() { }
		/// <summary>Nothing is drawn, so a global shader colour goes nowhere.</summary>
		public static void SetGlobalColor(string property, Color color) { }
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; properties = new Dictionary<string, object>(source.properties); name = source.name; }
		internal override Object ShallowCopy() { return new Material(this); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color c) { properties[property] = c; }
		public Color GetColor(string property) { object v; return properties.TryGetValue(property, out v) ? (Color)v : Color.white; }
		public void SetTexture(string property, Texture t) { properties[property] = t; }
		public void SetFloat(string property, float f) { properties[property] = f; }
		public float GetFloat(string property) { object v; return properties.TryGetValue(property, out v) ? (float)v : 0f; }
		public bool HasProperty(string property) { return properties.ContainsKey(property); }
		public void SetVector(string property, Vector4 v) { properties[property] = v; }
		public Vector4 GetVector(string property) { object o; return properties.TryGetValue(property, out o) && o is Vector4 ? (Vector4)o : new Vector4(0f, 0f, 0f, 0f); }
		public Vector2 mainTextureOffset
		{
			get { object v; return properties.TryGetValue("_MainTex_Offset", out v) ? (Vector2)v : Vector2.zero; }
			set { properties["_MainTex_Offset"] = value; }
		}
	}

	public partial class Renderer : Component
	{
		bool enabledSelf = true;
		Material instanceMaterial;
		public Material sharedMaterial = new Material((Shader)null);
		public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
		/// <summary>Reading material makes this renderer's own copy, as the engine does.</summary>
		public Material material
		{
			get { if (instanceMaterial == null) instanceMaterial = new Material(sharedMaterial); return instanceMaterial; }
			set { instanceMaterial = value; }
		}
		/// <summary>A unit box around the object, scaled with it.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		Material[] instanceMaterials;
		public Material[] sharedMaterials;
		/// <summary>Reading materials makes this renderer's own copies, as the engine does; the first is material.</summary>
		public Material[] materials
		{
			get
			{
				if (instanceMaterials == null)
				{
					Material[] source = sharedMaterials != null && sharedMaterials.Length > 0 ? sharedMaterials : new[] { sharedMaterial };
					instanceMaterials = new Material[source.Length];
					for (int i = 0; i < source.Length; i++) instanceMaterials[i] = i == 0 ? material : new Material(source[i]);
				}
				return instanceMaterials;
			}
			set { instanceMaterials = value; if (value != null && value.Length > 0) material = value[0]; }
		}
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { }
	public partial class TrailRenderer : Renderer
	{
		public float time;
	}
	public partial class LineRenderer : Renderer
	{
		/// <summary>
		/// The point is dropped in this stub, unlike Unity, whose LineRenderer keeps each position
		/// it is given.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { }
	}

	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindAll(typeof(Camera), false))
					if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
				return null;
			}
		}
		Vector2 HalfSize(float depth)
		{
			float h = orthographic ? orthographicSize : depth * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfSize(Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z);
			return new Vector3(0.5f + 0.5f * v.x / half.x, 0.5f + 0.5f * v.y / half.y, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector2 half = HalfSize(p.z);
			Vector3 v = new Vector3((p.x - 0.5f) * 2f * half.x, (p.y - 0.5f) * 2f * half.y, p.z);
			return transform.position + transform.rotation * v;
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0f)); }
	}

	public static partial class RenderSettings
	{
		public static Color fogColor;
	}

	public partial class ParticleSystem : Component
	{
		bool playing;
		public bool enableEmission = true;
		/// <summary>
		/// Emit adds to this count and Clear zeroes it, but particles never expire here, unlike
		/// Unity, where the count is the particles alive and falls as their lifetimes end.
		/// </summary>
		public int particleCount { get; private set; }
		public bool isPlaying { get { return playing; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.playing = false; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}

	public partial class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>A blank clip with a name and a length, as the example's scenes make them.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>Plays nothing; it is "playing" from Play until Stop, or until a clip that does not loop has run its length.</summary>
	public partial class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true;
		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length); }
		}
		public float time { get { return isPlaying ? Time.realtimeSinceStartup - startedAt : 0f; } set { startedAt = Time.realtimeSinceStartup - value; } }
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
	}

	public partial class AudioListener : Behaviour { }

	public static partial class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawWireCube(Vector3 c, Vector3 size) { }
	}
}
