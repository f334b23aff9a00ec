// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Color, Rect, Matrix4x4,
// Mathf, Random): only the members that src/ and its host call. System.Numerics does the arithmetic.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal Num.Vector3 N => new Num.Vector3(x, y, z);
		public float magnitude => N.Length();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.N / d);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v * (max / v.magnitude) : v;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>Euler angles are degrees, applied Z first, then X, then Y.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		internal Quaternion(Num.Quaternion q) : this(q.X, q.Y, q.Z, q.W) { }
		internal Num.Quaternion N => new Num.Quaternion(x, y, z, w);
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 f = this * new Vector3(0, 0, 1), r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0);
				if (Math.Abs(f.y) > 0.9999f)
					return Degrees(-Math.Sign(f.y) * MathF.PI / 2, MathF.Atan2(-r.z, r.x), 0);
				return Degrees(MathF.Asin(-f.y), MathF.Atan2(f.x, f.z), MathF.Atan2(r.y, u.y));
			}
			set { this = Euler(value); }
		}

		static Vector3 Degrees(float x, float y, float z) => new Vector3((x * Mathf.Rad2Deg + 360) % 360, (y * Mathf.Rad2Deg + 360) % 360, (z * Mathf.Rad2Deg + 360) % 360);

		public static Quaternion Euler(Vector3 e) => new Quaternion(
			Num.Quaternion.CreateFromAxisAngle(Num.Vector3.UnitY, e.y * Mathf.Deg2Rad)
			* Num.Quaternion.CreateFromAxisAngle(Num.Vector3.UnitX, e.x * Mathf.Deg2Rad)
			* Num.Quaternion.CreateFromAxisAngle(Num.Vector3.UnitZ, e.z * Mathf.Deg2Rad));

		/// <summary>The rotation whose forward (z) axis points along forward, with y up.</summary>
		public static Quaternion LookRotation(Vector3 forward) =>
			Euler(new Vector3(MathF.Atan2(-forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) * Mathf.Rad2Deg,
				MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0));

		public static Quaternion Inverse(Quaternion q) => new Quaternion(Num.Quaternion.Inverse(q.N));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.N * b.N);
		public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(Num.Vector3.Transform(v.N, q.N));
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color Lerp(Color x, Color y, float t) =>
			new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Matrix4x4
	{
#pragma warning disable CS0649 // set cell by cell through the indexer
		Num.Matrix4x4 m;
#pragma warning restore CS0649
		public float this[int row, int column] { get => m[row, column]; set => m[row, column] = value; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Clamp01(float t) => Math.Clamp(t, 0, 1);
		/// <summary>
		/// Math.Clamp throws ArgumentException when min is greater than max. Unity's Mathf.Clamp
		/// does not throw: it returns min for a value below min and max for one above max.
		/// </summary>
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Abs(float f) => Math.Abs(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Floor(float f) => MathF.Floor(f);

		static readonly int[] perm = Permutation();

		static int[] Permutation()
		{
			var p = new int[256];
			for (int i = 0; i < 256; i++) p[i] = i;
			new System.Random(0).Shuffle(p);
			return p;
		}

		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

		static float Corner(int cx, int cy, float dx, float dy)
		{
			int h = perm[(perm[cx & 255] + cy) & 255];
			return ((h & 1) == 0 ? dx : -dx) + ((h & 2) == 0 ? dy : -dy);
		}

		/// <summary>2D gradient noise: the same point always gives the same value, in [0.01, 0.99].</summary>
		public static float PerlinNoise(float x, float y)
		{
			int cx = (int)MathF.Floor(x), cy = (int)MathF.Floor(y);
			float dx = x - cx, dy = y - cy, u = Fade(dx), v = Fade(dy);
			float c00 = Corner(cx, cy, dx, dy), c10 = Corner(cx + 1, cy, dx - 1, dy);
			float c01 = Corner(cx, cy + 1, dx, dy - 1), c11 = Corner(cx + 1, cy + 1, dx - 1, dy - 1);
			float bottom = c00 + (c10 - c00) * u, top = c01 + (c11 - c01) * u;
			return 0.5f + 0.49f * (bottom + (top - bottom) * v);
		}
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) => rng.Next(min, max);
		/// <summary>max is included.</summary>
		public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));

		/// <summary>A uniformly random rotation.</summary>
		public static Quaternion rotation
		{
			get
			{
				float u = Range(0f, 1f), a = Range(0f, 2 * MathF.PI), b = Range(0f, 2 * MathF.PI);
				return new Quaternion(MathF.Sqrt(1 - u) * MathF.Sin(a), MathF.Sqrt(1 - u) * MathF.Cos(a), MathF.Sqrt(u) * MathF.Sin(b), MathF.Sqrt(u) * MathF.Cos(b));
			}
		}
	}
}
