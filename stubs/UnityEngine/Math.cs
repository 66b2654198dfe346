// Stand-in for Unity's value types and math (Vector2, Vector3, Quaternion, Color, Rect, Mathf,
// Random): the members the game's code calls, computed as Unity computes them.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float X, float Y) { x = X; y = Y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 Scale(Vector2 A, Vector2 B) { return new Vector2(A.x * B.x, A.y * B.y); }
		public static Vector2 operator +(Vector2 A, Vector2 B) { return new Vector2(A.x + B.x, A.y + B.y); }
		public static Vector2 operator -(Vector2 A, Vector2 B) { return new Vector2(A.x - B.x, A.y - B.y); }
		public static Vector2 operator *(Vector2 A, float D) { return new Vector2(A.x * D, A.y * D); }
		public static implicit operator Vector3(Vector2 V) { return new Vector3(V.x, V.y, 0); }
		public static implicit operator Vector2(Vector3 V) { return new Vector2(V.x, V.y); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float X, float Y, float Z) { x = X; y = Y; z = Z; }
		public Vector3(float X, float Y) { x = X; y = Y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float M = magnitude; return M > 1e-5f ? this / M : zero; } }
		public static float SqrMagnitude(Vector3 V) { return V.sqrMagnitude; }
		public static float Distance(Vector3 A, Vector3 B) { return (A - B).magnitude; }
		public static float Dot(Vector3 A, Vector3 B) { return A.x * B.x + A.y * B.y + A.z * B.z; }
		public static Vector3 Cross(Vector3 A, Vector3 B) { return new Vector3(A.y * B.z - A.z * B.y, A.z * B.x - A.x * B.z, A.x * B.y - A.y * B.x); }
		public static Vector3 Scale(Vector3 A, Vector3 B) { return new Vector3(A.x * B.x, A.y * B.y, A.z * B.z); }
		public static Vector3 Lerp(Vector3 A, Vector3 B, float T) { T = Mathf.Clamp01(T); return A + (B - A) * T; }
		public static Vector3 operator +(Vector3 A, Vector3 B) { return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z); }
		public static Vector3 operator -(Vector3 A, Vector3 B) { return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z); }
		public static Vector3 operator -(Vector3 A) { return new Vector3(-A.x, -A.y, -A.z); }
		public static Vector3 operator *(Vector3 A, float D) { return new Vector3(A.x * D, A.y * D, A.z * D); }
		public static Vector3 operator *(float D, Vector3 A) { return A * D; }
		public static Vector3 operator /(Vector3 A, float D) { return new Vector3(A.x / D, A.y / D, A.z / D); }
		public static bool operator ==(Vector3 A, Vector3 B) { return (A - B).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 A, Vector3 B) { return !(A == B); }
		/// <summary>
		/// Equals here counts vectors within the == tolerance as equal, unlike Unity, whose Equals
		/// compares each component exactly.
		/// </summary>
		public override bool Equals(object O) { return O is Vector3 && this == (Vector3)O; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float X, float Y, float Z, float W) { x = X; y = Y; z = Z; w = W; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Rotation by Z, then X, then Y degrees, as Unity applies Euler angles.</summary>
		public static Quaternion Euler(float X, float Y, float Z)
		{
			return AngleAxis(Y, Vector3.up) * AngleAxis(X, Vector3.right) * AngleAxis(Z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 V) { return Euler(V.x, V.y, V.z); }
		public static Quaternion AngleAxis(float Degrees, Vector3 Axis)
		{
			Axis = Axis.normalized;
			double Half = Degrees * Math.PI / 360.0;
			float S = (float)Math.Sin(Half);
			return new Quaternion(Axis.x * S, Axis.y * S, Axis.z * S, (float)Math.Cos(Half));
		}
		public static Quaternion FromToRotation(Vector3 From, Vector3 To)
		{
			Vector3 Axis = Vector3.Cross(From, To);
			float Angle = (float)(Math.Acos(Mathf.Clamp(Vector3.Dot(From.normalized, To.normalized), -1f, 1f)) * 180 / Math.PI);
			// For opposite vectors this stub always turns 180 degrees about the x axis, so a From
			// along x is left where it is; Unity turns From onto To in every case.
			return Axis.sqrMagnitude < 1e-10f ? (Angle > 90f ? AngleAxis(180f, Vector3.right) : identity) : AngleAxis(Angle, Axis);
		}
		public static Quaternion Inverse(Quaternion Q) { return new Quaternion(-Q.x, -Q.y, -Q.z, Q.w); }
		public static Quaternion LookRotation(Vector3 Forward)
		{
			Forward = Forward.normalized;
			float Yaw = (float)(Math.Atan2(Forward.x, Forward.z) * 180 / Math.PI);
			float Pitch = (float)(-Math.Asin(Math.Max(-1, Math.Min(1, Forward.y))) * 180 / Math.PI);
			return Euler(Pitch, Yaw, 0);
		}
		public Vector3 eulerAngles
		{
			get
			{
				double SinX = 2 * (w * x - y * z);
				double X = Math.Abs(SinX) >= 1 ? Math.PI / 2 * Math.Sign(SinX) : Math.Asin(SinX);
				double Y = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double Z = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Deg(X), Deg(Y), Deg(Z));
			}
		}
		static float Deg(double Radians) { float D = (float)(Radians * 180 / Math.PI); return D < 0 ? D + 360 : D; }
		public static Quaternion operator *(Quaternion A, Quaternion B)
		{
			return new Quaternion(
				A.w * B.x + A.x * B.w + A.y * B.z - A.z * B.y,
				A.w * B.y + A.y * B.w + A.z * B.x - A.x * B.z,
				A.w * B.z + A.z * B.w + A.x * B.y - A.y * B.x,
				A.w * B.w - A.x * B.x - A.y * B.y - A.z * B.z);
		}
		public static Vector3 operator *(Quaternion Q, Vector3 V)
		{
			Quaternion P = Q * new Quaternion(V.x, V.y, V.z, 0) * Inverse(Q);
			return new Vector3(P.x, P.y, P.z);
		}
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float R, float G, float B, float A) { r = R; g = G; b = B; a = A; }
		public Color(float R, float G, float B) : this(R, G, B, 1) { }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float X, float Y, float Width, float Height) { x = X; y = Y; width = Width; height = Height; }
		public bool Contains(Vector2 P) { return P.x >= x && P.x < x + width && P.y >= y && P.y < y + height; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Abs(float V) { return Math.Abs(V); }
		public static int Abs(int V) { return Math.Abs(V); }
		public static float Clamp(float V, float Min, float Max) { return V < Min ? Min : V > Max ? Max : V; }
		public static int Clamp(int V, int Min, int Max) { return V < Min ? Min : V > Max ? Max : V; }
		public static float Clamp01(float V) { return Clamp(V, 0, 1); }
		public static float Lerp(float A, float B, float T) { return A + (B - A) * Clamp01(T); }
		public static bool Approximately(float A, float B) { return Math.Abs(B - A) < Math.Max(1e-6f * Math.Max(Math.Abs(A), Math.Abs(B)), 1.1e-44f * 8); }
		public static float Min(float A, float B) { return Math.Min(A, B); }
		public static float Max(float A, float B) { return Math.Max(A, B); }
		public static int Min(int A, int B) { return Math.Min(A, B); }
		public static int Max(int A, int B) { return Math.Max(A, B); }
		public static int FloorToInt(float V) { return (int)Math.Floor(V); }
		public static int CeilToInt(float V) { return (int)Math.Ceiling(V); }
		public static int RoundToInt(float V) { return (int)Math.Round(V, MidpointRounding.ToEven); }
		public static float Floor(float V) { return (float)Math.Floor(V); }
		public static float Ceil(float V) { return (float)Math.Ceiling(V); }
		public static float Sin(float V) { return (float)Math.Sin(V); }
		public static float Cos(float V) { return (float)Math.Cos(V); }
		public static float Sqrt(float V) { return (float)Math.Sqrt(V); }
	}

	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();
		/// <summary>Min inclusive, Max exclusive, as Unity's integer Range.</summary>
		public static int Range(int Min, int Max) { return Max <= Min ? Min : s_Random.Next(Min, Max); }
		public static float Range(float Min, float Max) { return Min + (float)s_Random.NextDouble() * (Max - Min); }
		public static float value { get { return (float)s_Random.NextDouble(); } }
	}
}
