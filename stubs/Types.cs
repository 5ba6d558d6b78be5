// Stand-in for the game engine's value types and static services (not the engine itself):
// vectors, rects, colours, maths, random, time, input, logging, the save folder and the system language.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public void Normalize()
		{
			float length = magnitude;
			this = length > 1e-5f ? this * (1f / length) : zero;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>
		/// Compares components exactly, whereas Unity's == also treats vectors that are merely very
		/// close as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && this == v; }

		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double half = angle * Mathf.Deg2Rad / 2.0;
			float sin = (float)Math.Sin(half);
			return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
		{
		}

		public Vector2 size { get { return new Vector2(width, height); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f); } }

		/// <summary>
		/// Compares channels exactly, whereas Unity's Color == allows a small tolerance.
		/// </summary>
		public static bool operator ==(Color c, Color d) { return c.r == d.r && c.g == d.g && c.b == d.b && c.a == d.a; }

		public static bool operator !=(Color c, Color d) { return !(c == d); }

		public override bool Equals(object other) { return other is Color c && this == c; }

		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>Both ends included.</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			// NextDouble stays below 1, so the upper end is reached at most through float
			// rounding, while Unity's float Range includes it.
			return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
		}

		/// <summary>The upper end excluded; an empty range gives its lower end.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
		}
	}

	public static class Time
	{
		private static Stopwatch clock = Stopwatch.StartNew();

		public static float deltaTime { get; internal set; }

		/// <summary>Game time: the sum of the frame lengths stepped so far.</summary>
		public static float time { get; internal set; }

		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Input
	{
		private static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		public static float GetAxis(string axisName)
		{
			// An axis the host never set reads as 0 here, whereas Unity throws ArgumentException
			// for an axis that is not set up.
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		/// <summary>The host's part: the value a device gives for an axis.</summary>
		public static void setAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// Writes to standard output instead of Unity's log, so a test that redirects Console
			// can read it.
			Console.WriteLine(message);
		}
	}

	public static class Application
	{
		/// <summary>
		/// Settable here, whereas in Unity this property is read-only.
		/// </summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");

		/// <summary>The device's language, from the process's UI culture.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only Russian or English can come back, while Unity reports many more languages.
				return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
			}
		}
	}

	public enum SystemLanguage
	{
		English,
		Russian
	}

	public class HideInInspector : Attribute
	{
	}

	public class SerializeField : Attribute
	{
	}

	public class WaitForSeconds
	{
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}

		internal float seconds;
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }

		/// <summary>
		/// Jumps from 0 to 1 when done, whereas Unity reports fractional progress during the load.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
