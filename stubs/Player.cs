// Stand-in for the Unity player (namespace UnityEngine): the host's side of the engine. It keeps
// the current scene's objects, builds scenes registered by name, plays frames at a fixed 1/60 s,
// runs coroutines, turns a tap into a mouse press and release, and lists what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int resumeFrame;
			public bool endOfFrame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly List<Routine> routines = new List<Routine> ();
		static readonly List<GameObject> doomed = new List<GameObject> ();
		static string nextScene;
		static int frame;

		// The mouse: pressed at a point in one frame, released in the next (pixels, y down).
		internal static Vector2? press, release;

		public static void AddScene (string name, Action build)
		{
			scenes [name] = build;
		}

		/// <summary>
		/// Destroys every object of the current scene and builds the named one now.
		/// </summary>
		public static void Load (string name)
		{
			foreach (GameObject gameObject in objects)
				gameObject.destroyed = true;
			objects.Clear ();
			routines.Clear ();
			doomed.Clear ();
			nextScene = null;
			scenes [name] ();
		}

		public static void Wait (float seconds)
		{
			for (int i = Mathf.RoundToInt (seconds * 60); i > 0; i--)
				Frame ();
		}

		public static void Tap (float x, float y)
		{
			press = new Vector2 (x, y);
			Frame ();
			release = press;
			press = null;
			Frame ();
			release = null;
		}

		public static IEnumerable<T> Find<T> () where T : Component
		{
			return objects.Where (o => !o.destroyed).SelectMany (o => o.components.OfType<T> ());
		}

		/// <summary>
		/// Start for every behaviour not yet started, then Update, coroutines, OnGUI, coroutines
		/// waiting for the end of the frame, and last the destroys and the scene load asked for.
		/// </summary>
		public static void Frame ()
		{
			frame++;
			List<MonoBehaviour> waiting;
			while ((waiting = behaviours ().Where (b => !b.started).ToList ()).Count > 0) {
				foreach (MonoBehaviour behaviour in waiting) {
					behaviour.started = true;
					send (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours ())
				send (behaviour, "Update");
			resume (false);
			GUI.boxes.Clear ();
			foreach (MonoBehaviour behaviour in behaviours ())
				send (behaviour, "OnGUI");
			resume (true);

			foreach (GameObject gameObject in doomed)
				destroy (gameObject);
			doomed.Clear ();
			if (nextScene != null)
				Load (nextScene);
		}

		/// <summary>
		/// One line for each visible sprite, text and debug box, front first: image or text,
		/// position and size in pixels (y down), depth, alpha, tint other than white, disabled.
		/// </summary>
		public static List<string> Listing ()
		{
			List<string> lines = new List<string> ();
			foreach (UIObject shown in Find<UIToolkit> ().SelectMany (k => k.objects).OrderBy (o => o.position.z)) {
				Rect area = new Rect (shown.position.x, -shown.position.y, shown.width, shown.height);
				if (area.x >= Screen.width || area.y >= Screen.height || area.x + area.width <= 0 || area.y + area.height <= 0)
					continue;
				string where = " at " + (int)Math.Round (area.x) + "," + (int)Math.Round (area.y) + " size " + (int)Math.Round (area.width) + "x" + (int)Math.Round (area.height) + " depth " + shown.position.z;
				if (shown is UITextInstance text) {
					lines.Add ("text \"" + text.text + "\"" + where);
					continue;
				}
				UISprite sprite = (UISprite)shown;
				if (sprite.hidden || sprite.alpha <= 0)
					continue;
				Color tint = sprite.color;
				lines.Add ((sprite is UIButton ? "button " : "sprite ") + sprite.image + where + " alpha " + Math.Round (sprite.alpha, 2)
					+ (tint.r == 1 && tint.g == 1 && tint.b == 1 ? "" : " tint " + Math.Round (tint.r, 2) + "," + Math.Round (tint.g, 2) + "," + Math.Round (tint.b, 2))
					+ (sprite is UIButton button && button.disabled ? " disabled" : ""));
			}
			lines.AddRange (GUI.boxes.Select (text => "box \"" + text + "\""));
			return lines;
		}

		internal static void awake (Component component)
		{
			if (component.gameObject.inScene && component is MonoBehaviour behaviour)
				send (behaviour, "Awake");
		}

		internal static void destroyLater (GameObject gameObject)
		{
			doomed.Add (gameObject);
		}

		internal static void loadLater (string name)
		{
			nextScene = name;
		}

		/// <summary>
		/// Runs the routine up to its first yield now, and on from there in later frames.
		/// </summary>
		internal static void startCoroutine (MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine { owner = owner, body = body };
			if (advance (routine))
				routines.Add (routine);
		}

		static bool advance (Routine routine)
		{
			if (!routine.body.MoveNext ())
				return false;
			object wait = routine.body.Current;
			routine.endOfFrame = wait is WaitForEndOfFrame;
			// WaitForSeconds resumes on the first frame at or past its time; anything else next frame.
			int frames = wait is WaitForSeconds seconds ? (int)Math.Ceiling (seconds.seconds * 60 - 0.001) : 1;
			routine.resumeFrame = frame + Math.Max (frames, 1);
			return true;
		}

		static void resume (bool endOfFrame)
		{
			foreach (Routine routine in routines.ToList ()) {
				bool due = endOfFrame ? routine.endOfFrame : !routine.endOfFrame && frame >= routine.resumeFrame;
				if (routine.owner.gameObject.destroyed || (due && !advance (routine)))
					routines.Remove (routine);
			}
		}

		static void destroy (GameObject gameObject)
		{
			foreach (Transform child in gameObject.transform)
				destroy (child.gameObject);
			gameObject.transform.parent = null;
			gameObject.destroyed = true;
			objects.Remove (gameObject);
		}

		static List<MonoBehaviour> behaviours ()
		{
			return Find<MonoBehaviour> ().ToList ();
		}

		static void send (MonoBehaviour behaviour, string message)
		{
			MethodInfo method = behaviour.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null && !behaviour.gameObject.destroyed)
				((Action)method.CreateDelegate (typeof(Action), behaviour)) ();
		}
	}
}
