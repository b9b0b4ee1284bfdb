// Stands in for the engine: objects, components, coroutines and the frame loop that the engine runs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// A destroyed object only leaves Engine.objects after t and stays non-null, unlike Unity,
		/// where it then compares equal to null.
		/// </summary>
		public static void Destroy(GameObject obj, float t)
		{
			Engine.Start(obj.transform, null, Engine.Remove(obj, t));
		}

		/// <summary>
		/// Only the components after the Transform are copied, shallowly, and children are not,
		/// unlike Unity, which copies the whole hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = new GameObject(original.name + "(Clone)");
			foreach(var c in original.parts.Skip(1))
			{
				var part = (Component)c.MemberwiseClone();
				part.gameObject = copy;
				copy.parts.Add(part);
				Engine.fresh.Add(part);
			}
			copy.transform.position = position;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Start(this, null, routine);
		}

		public void StartCoroutine(string method, object value = null)
		{
			Engine.Start(this, method, (IEnumerator)Engine.Call(this, method, value));
		}

		public void StopCoroutine(string method)
		{
			Engine.routines.RemoveAll(r => r.owner == this && r.name == method);
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		public bool activeSelf = true;
		internal List<Component> parts = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			parts.Add(c);
			Engine.fresh.Add(c);
			return c;
		}

		public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Children of an inactive object keep updating here, since Step checks only activeSelf;
		/// Unity stops them as well.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// A method that no component has is skipped silently, unlike Unity, which logs an error by
		/// default.
		/// </summary>
		public void SendMessage(string method, object value)
		{
			foreach(var c in parts.ToArray()) Engine.Call(c, method, value);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		private Transform up;
		private List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// Only offsets add up here, and the parents' rotation and scale are ignored, unlike
			// Unity.
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}

		public Transform parent
		{
			get => up;
			set
			{
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
			}
		}

		public Transform GetChild(int index) => children[index];

		internal void Remove()
		{
			Engine.objects.Remove(gameObject);
			foreach(var c in children.ToArray()) c.Remove();
		}
	}

	/// <summary>The frame loop, which the engine runs and the game never calls.</summary>
	public static class Engine
	{
		public const float step = 1 / 64f;
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> fresh = new List<Component>();
		internal static List<Routine> routines = new List<Routine>();
		private static int frame;

		public static void Reset()
		{
			objects.Clear();
			fresh.Clear();
			routines.Clear();
			Time.time = 0;
		}

		public static void Run(float seconds)
		{
			for(int i = 0; i < seconds / step; i++) Step(step);
		}

		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			while(fresh.Count > 0)
			{
				var now = fresh.ToArray();
				fresh.Clear();
				foreach(var c in now) Call(c, "Awake");
				foreach(var c in now) Call(c, "Start");
			}
			foreach(var g in objects.Where(g => g.activeSelf).ToArray())
			{
				foreach(var c in g.parts.ToArray()) if(objects.Contains(g)) Call(c, "Update");
			}
			routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
			foreach(var r in routines.ToArray())
			{
				if(routines.Contains(r) && r.frame < frame && Time.time >= r.at) Resume(r);
			}
			Input.pressed = Input.released = false;
		}

		/// <summary>Calls a method by name, public or not, with the value when it takes one.</summary>
		internal static object Call(Component c, string method, object value = null)
		{
			var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal static void Start(Component owner, string name, IEnumerator it)
		{
			var r = new Routine { owner = owner, name = name, it = it };
			routines.Add(r);
			Resume(r);
		}

		private static void Resume(Routine r)
		{
			if(!r.it.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = frame;
			r.at = Time.time + ((r.it.Current as WaitForSeconds)?.t ?? 0);
		}

		internal static IEnumerator Remove(GameObject obj, float t)
		{
			yield return new WaitForSeconds(t);
			obj.transform.parent = null;
			obj.transform.Remove();
		}

		internal class Routine
		{
			public Component owner;
			public string name;
			public IEnumerator it;
			public float at;
			public int frame;
		}
	}
}
