// Stand-in for the engine components the game's code touches (Camera, renderers, meshes, colliders,
// animation, audio, particles, materials, textures), the geometry types (Vector4, Ray, Plane, Bounds)
// and the immediate-mode GUI: they hold what is set; nothing is drawn. A sound or particle effect
// "plays" for its length, then ends as a real one would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The geometry types are plain math, while AudioSource and ParticleSystem time their playback
	/// against Time.time and GUI keys its button list to Time.frameCount, so these stubs change
	/// only as those values move.
	/// </summary>
	[Serializable]
	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float X, float Y, float Z, float W) { x = X; y = Y; z = Z; w = W; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 Origin, Vector3 Direction) { origin = Origin; direction = Direction.normalized; }
		public Vector3 GetPoint(float Distance) { return origin + direction * Distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;
		public Plane(Vector3 Normal, Vector3 Point) { m_Normal = Normal.normalized; m_Distance = -Vector3.Dot(m_Normal, Point); }
		public bool Raycast(Ray R, out float Enter)
		{
			float Dot = Vector3.Dot(R.direction, m_Normal);
			float Along = -Vector3.Dot(R.origin, m_Normal) - m_Distance;
			if (Math.Abs(Dot) < 1e-6f) { Enter = 0f; return false; }
			Enter = Along / Dot;
			return Enter > 0f;
		}
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		bool m_Set;
		public Bounds(Vector3 Center, Vector3 Size) { center = Center; extents = Size * 0.5f; m_Set = true; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		/// <summary>Grows to hold the point; a new Bounds starts at the origin, as Unity's does.</summary>
		public void Encapsulate(Vector3 Point)
		{
			Vector3 Min = min, Max = max;
			Min = new Vector3(Math.Min(Min.x, Point.x), Math.Min(Min.y, Point.y), Math.Min(Min.z, Point.z));
			Max = new Vector3(Math.Max(Max.x, Point.x), Math.Max(Max.y, Point.y), Math.Max(Max.z, Point.z));
			center = (Min + Max) * 0.5f;
			extents = (Max - Min) * 0.5f;
			m_Set = true;
		}
		public void Encapsulate(Bounds Other) { Encapsulate(Other.min); Encapsulate(Other.max); }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Any Camera found counts as main here, unlike Unity, which takes the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public float orthographicSize = 1f;
		/// <summary>
		/// Ignores the camera's position and projection, unlike Unity: every ray starts at z -10
		/// and points along +z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 Position) { return new Ray(new Vector3(Position.x, Position.y, -10f), Vector3.forward); }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public Material() { }
		/// <summary>
		/// Copies only the name, main texture and colour, unlike Unity, which copies every
		/// property.
		/// </summary>
		public Material(Material Source) { name = Source.name; mainTexture = Source.mainTexture; color = Source.color; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture GetTexture(string Name) { Texture T; return m_Textures.TryGetValue(Name, out T) ? T : null; }
		public void SetTexture(string Name, Texture T) { m_Textures[Name] = T; }
	}

	public class Mesh : Object
	{
		public CombineInstance[] m_Combined = new CombineInstance[0];
		public void CombineMeshes(CombineInstance[] Parts, bool MergeSubMeshes, bool UseMatrices) { m_Combined = Parts; }
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	public class Renderer : Component
	{
		Material[] m_Materials = { new Material() };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Returns the stored material itself, unlike Unity, which makes an instance of the shared
		/// material on first read.
		/// </summary>
		public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public class Collider : Component { public bool enabled { get; set; } = true; }
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class AnimationState { public WrapMode wrapMode; public string name; public int layer; public float weight; }
	/// <summary>Records the clip asked for; every clip is there.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		public string m_Playing;
		public AnimationState this[string Name]
		{
			get
			{
				AnimationState S;
				// An unknown clip gets a new state here, where Unity gives null.
				if (!m_States.TryGetValue(Name, out S)) m_States[Name] = S = new AnimationState { name = Name };
				return S;
			}
		}
		public bool Play(string Name) { m_Playing = Name; return true; }
		public void CrossFade(string Name, float FadeLength) { m_Playing = Name; }
		public bool IsPlaying(string Name) { return m_Playing == Name; }
	}

	public class AudioClip : Object { public float length = 1f; }

	public class AudioSource : Behaviour
	{
		float m_End = -1f;
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public bool playOnAwake = true;
		public void Play() { m_End = Time.time + (clip != null ? clip.length : 1f); Debug.Log("sound " + name + " plays"); }
		public void Stop() { m_End = -1f; }
		public bool isPlaying { get { return m_End >= 0f && (loop || Time.time < m_End); } }
	}

	/// <summary>Plays for its duration; one that plays on awake starts when it is first asked about.</summary>
	public class ParticleSystem : Component
	{
		float m_End = float.NaN;
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public void Play() { m_End = Time.time + duration; Debug.Log("effect " + name + " plays"); }
		public void Stop() { m_End = -1f; }
		public bool IsAlive()
		{
			if (float.IsNaN(m_End)) { if (playOnAwake) Play(); else m_End = -1f; }
			return m_End >= 0f && (loop || Time.time < m_End);
		}
		public bool IsAlive(bool WithChildren) { return IsAlive(); }
		public bool isPlaying { get { return IsAlive(); } }
	}

	public class GUIStyle { public TextAnchor alignment; }

	/// <summary>Immediate-mode GUI: there is no screen, so nothing is drawn; the buttons of the latest frame are kept,
	/// and one the host presses answers true once, when it is drawn next.</summary>
	public static class GUI
	{
		static readonly List<string> s_Buttons = new List<string>();
		static int s_Frame;
		static string s_Pressed;
		public static void Label(Rect Position, string Text) { }
		public static void Label(Rect Position, string Text, GUIStyle Style) { }
		public static void Box(Rect Position, string Text) { }
		public static bool Button(Rect Position, string Text)
		{
			if (s_Frame != Time.frameCount) { s_Buttons.Clear(); s_Frame = Time.frameCount; }
			s_Buttons.Add(Text);
			if (Text != s_Pressed) return false;
			s_Pressed = null;
			return true;
		}
		public static bool Button(Rect Position, string Text, GUIStyle Style) { return Button(Position, Text); }
		/// <summary>The texts of the buttons the latest frame drew.</summary>
		public static string[] Buttons() { return s_Frame >= Time.frameCount - 1 ? s_Buttons.ToArray() : new string[0]; }
		/// <summary>The host's tap on the button of that text.</summary>
		public static void Press(string Text) { s_Pressed = Text; }
	}
}
