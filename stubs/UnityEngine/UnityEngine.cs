// A stand-in for the Unity engine, which is a host and is not rebuilt here: only the members that the
// scripts under src/ and the example call, plus what the host sets (a frame's input, the platform,
// the screen, the frame time and the main camera). The arithmetic is real; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 up => new Vector2(0, 1);

		// The unsigned angle between two directions, in degrees from 0 to 180; 0 where one has no length.
		public static float Angle(Vector2 from, Vector2 to)
		{
			double lengths = Math.Sqrt(((double)from.x * from.x + (double)from.y * from.y) * ((double)to.x * to.x + (double)to.y * to.y));
			if (lengths == 0) return 0;
			double cosine = ((double)from.x * to.x + (double)from.y * to.y) / lengths;
			return (float)(Math.Acos(Math.Clamp(cosine, -1, 1)) * 180 / Math.PI);
		}

		public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	// A rectangle in GUI coordinates: x from the left, y from the top of the screen.
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
	}

	public static class Mathf
	{
		/// <summary>
		/// Uses a fixed tolerance of 1e-6, whereas Unity's Approximately scales its tolerance with
		/// the larger of the two values.
		/// </summary>
		public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f;

		public static float Abs(float f) => Math.Abs(f);

		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
	}

	public static class Screen
	{
		public static int height { get; set; }
	}

	public static class Time
	{
		public static float deltaTime { get; set; }
	}

	// Maps a world point's x and y to screen pixels one to one.
	public class Camera
	{
		public static Camera main { get; set; }

		/// <summary>
		/// Returns the point unchanged, so world x and y are screen pixels here; Unity's camera
		/// projects the point through its view.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// The host sets each frame's input before it calls Update().
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static bool mouseButton0Down { get; set; }
		public static bool mouseButton0Up { get; set; }
		public static float horizontalAxis { get; set; }
		public static List<Touch> touches { get; } = new List<Touch>();

		public static int touchCount => touches.Count;

		public static Touch GetTouch(int index) => touches[index];

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseButton0Down;

		public static bool GetMouseButtonUp(int button) => button == 0 && mouseButton0Up;

		public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontalAxis : 0;
	}

	public class Texture
	{
		public string name { get; set; }
	}

	public class Material
	{
		public Texture mainTexture { get; set; }
	}

	public class Renderer
	{
		public Material material { get; } = new Material();
	}

	public class GameObject
	{
		public Transform transform { get; }
		public Renderer renderer { get; set; }

		public GameObject() { transform = new Transform { gameObject = this }; }

		public T AddComponent<T>() where T : Component, new() => new T { gameObject = this };
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
	}

	public class Transform : Component
	{
		public Vector3 position { get; set; }
		public Vector3 localEulerAngles { get; set; }
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message) => Console.WriteLine(message);
	}
}
