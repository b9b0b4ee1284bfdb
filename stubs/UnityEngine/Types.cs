// Stands in for the engine: its value types, attributes, time and the small static helpers.
namespace UnityEngine
{
	public record struct Vector2(float x, float y);

	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion
	{
		/// <summary>
		/// identity is all zeros here, while Unity's is (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity;
	}

	public record struct Color(float r, float g, float b);

	public struct LayerMask
	{
		/// <summary>
		/// The int is dropped, unlike Unity, which keeps it as the mask.
		/// </summary>
		public static implicit operator LayerMask(int value) => new LayerMask();
	}

	public class SerializeField : System.Attribute
	{
	}

	public class Space : System.Attribute
	{
		public Space(float height)
		{
		}
	}

	public static class Mathf
	{
		public static float Sign(float f) => f >= 0 ? 1 : -1;
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public class WaitForSeconds
	{
		internal float t;

		public WaitForSeconds(float seconds)
		{
			t = seconds;
		}
	}
}
