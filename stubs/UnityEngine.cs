// Stand-in for the Unity engine (namespace UnityEngine): the objects, values and services that the
// game's scripts call, written from those calls. No rendering, physics or real audio: the frame
// loop, scenes and taps are in Player.cs, and sounds, URLs and logs print one line each on stdout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Clones a GameObject into the current scene with components of the same types, copying
		/// the public fields that Unity would serialize; other fields start at their defaults.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject (source.name + "(Clone)");
			clone.transform.position = position;
			foreach (Component component in source.components) {
				Component copy = clone.attach (component.GetType ());
				foreach (FieldInfo field in component.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance))
					if (serialized (field.FieldType))
						field.SetValue (copy, copyValue (field.GetValue (component)));
			}
			foreach (Component component in clone.components)
				Player.awake (component);
			return clone;
		}

		public static void Destroy (Object obj)
		{
			if (obj is GameObject gameObject)
				Player.destroyLater (gameObject);
		}

		static bool serialized (Type type)
		{
			if (type.IsArray)
				return serialized (type.GetElementType ());
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>))
				return serialized (type.GetGenericArguments () [0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2)
				|| type == typeof(Vector3) || type == typeof(Color) || typeof(Object).IsAssignableFrom (type);
		}

		static object copyValue (object value)
		{
			if (value is Array array)
				return array.Clone ();
			if (value is IList list)
				return Activator.CreateInstance (value.GetType (), list);
			return value;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal readonly bool inScene;
		internal bool destroyed;
		public Transform transform { get; }

		public GameObject (string name) : this (name, true)
		{
		}

		// A prefab loaded by Resources.Load is an asset: it is not in the scene and gets no messages.
		internal GameObject (string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = new Transform { gameObject = this };
			if (inScene)
				Player.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component
		{
			Component component = attach (typeof(T));
			Player.awake (component);
			return (T)component;
		}

		internal Component attach (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public Component GetComponent (string type)
		{
			return components.FirstOrDefault (c => c.GetType ().Name == type);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name {
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}

		public Component GetComponent (string type)
		{
			return gameObject.GetComponent (type);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine (IEnumerator routine)
		{
			Player.startCoroutine (this, routine);
		}
	}

	/// <summary>
	/// Plain world position and a parent link: a child does not move with its parent.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 position;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0)
		{
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		public static bool operator == (Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object other) => other is Vector3 v && this == v;
		public override int GetHashCode () => HashCode.Combine (x, y, z);
		public override string ToString () => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion ();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black => new Color (0, 0, 0, 1);
		public static Color gray => new Color (0.5f, 0.5f, 0.5f, 1);
		public static Color white => new Color (1, 1, 1, 1);
	}

	/// <summary>
	/// A rectangle in screen pixels, y down.
	/// </summary>
	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public class Texture2D : Object
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;

		public static void SetResolution (int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Time
	{
		public static float deltaTime => 1f / 60f;
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random ();

		/// <summary>
		/// min to max - 1; min itself when max is not above it.
		/// </summary>
		public static int Range (int min, int max)
		{
			return max <= min ? min : generator.Next (min, max);
		}

		/// <summary>
		/// min to max, both ends included; max below min gives a value between the two.
		/// </summary>
		public static float Range (float min, float max)
		{
			return min + (max - min) * (generator.Next (0x1000001) / (float)0x1000000);
		}
	}

	public static class Mathf
	{
		public static int RoundToInt (float f)
		{
			return (int)Math.Round (f, MidpointRounding.ToEven);
		}

		public static int Min (int a, int b)
		{
			return Math.Min (a, b);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		/// <summary>
		/// Loads from the output's Resources folder, the path without its extension: a file under
		/// audio/ gives an AudioClip of that name; a .prefab file lists component type names, one a
		/// line, and gives a GameObject with those components. Null when no file is there.
		/// </summary>
		public static Object Load (string path)
		{
			if (loaded.TryGetValue (path, out Object asset))
				return asset;
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			string name = Path.GetFileName (path);
			string file = Directory.Exists (folder) ? Directory.GetFiles (folder, name + ".*").FirstOrDefault () : null;
			if (file == null)
				return null;
			if (file.EndsWith (".prefab")) {
				GameObject prefab = new GameObject (name, false);
				foreach (string type in File.ReadAllLines (file).Where (line => line.Trim () != ""))
					prefab.attach (componentType (type.Trim ()));
				asset = prefab;
			} else {
				asset = new AudioClip { name = name };
			}
			loaded [path] = asset;
			return asset;
		}

		static Type componentType (string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies ()
				.Select (a => a.GetType (name) ?? a.GetType ("UnityEngine." + name))
				.First (t => t != null);
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Playing prints the clip's name and pitch.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
			Console.WriteLine ("sound " + clip?.name + " pitch " + pitch.ToString ("0.00"));
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}
	}

	public static class Application
	{
		/// <summary>
		/// At the end of the frame every object of the current scene is destroyed and the named
		/// scene is built.
		/// </summary>
		public static void LoadLevel (string name)
		{
			Player.loadLater (name);
		}

		public static void OpenURL (string url)
		{
			Console.WriteLine ("open " + url);
		}
	}

	public static class GUI
	{
		internal static readonly List<string> boxes = new List<string> ();

		/// <summary>
		/// Records the text for the screen listing of this frame.
		/// </summary>
		public static void Box (Rect position, string text)
		{
			boxes.Add (text);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}
}
