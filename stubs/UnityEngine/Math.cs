// Stands in for the Unity engine's math types, with only the members that src/ calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float sqrMagnitude => x * x + y * y;

		public void Set(float newX, float newY) { x = newX; y = newY; }

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public string ToString(string format) => Format(format, x, y);

		// "(a, b, ...)" in the invariant culture, as Unity prints vectors
		internal static string Format(string format, params float[] values) =>
			"(" + string.Join(", ", Array.ConvertAll(values, v => v.ToString(format, CultureInfo.InvariantCulture))) + ")";
	}

	public struct Vector3
	{
		public float x, y, z;

		public static Vector3 zero => new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public override string ToString() => Vector2.Format("F2", x, y, z, w);
	}

	public struct Vector2Int
	{
		public int x, y;

		public static Vector2Int zero => new Vector2Int(0, 0);

		public Vector2Int(int x, int y) { this.x = x; this.y = y; }

		public void Set(int newX, int newY) { x = newX; y = newY; }
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		/// <summary>
		/// Keeps the angles exactly as given, so eulerAngles reads back negative values, unlike
		/// Unity, which stores a rotation and returns its angles between 0 and 360.
		/// </summary>
		public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static int RoundToInt(float f) => (int)Math.Round(f); // half to even
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
	}

	public static class Random
	{
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = System.Random.Shared.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(System.Random.Shared.NextDouble());
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}

		public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
	}
}
