// Stand-in for the Unity 4 engine's player loop: scenes, messages, frames, destroys and contacts
// between box colliders. The start (example/) drives it; nothing here renders or simulates physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static List<MonoBehaviour> awakeLater;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static string levelToLoad;
		internal static int frameCount;

		/// <summary>Set by Application.Quit; the start ends when it sees it.</summary>
		public static bool quit;

		/// <summary>Registers a scene's builder; scenes take indices in the order they are added.</summary>
		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		/// <summary>A GameObject kept out of the scene, to be cloned by Instantiate.</summary>
		public static GameObject Prefab(string name) => new GameObject(name, false);

		/// <summary>Destroys everything, kept objects too, and starts the clock and input anew.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) DestroyNow(g);
			doomed.Clear();
			touching.Clear();
			levelToLoad = null;
			quit = false;
			frameCount = 0;
			Input.axes.Clear();
			Input.pressed.Clear();
		}

		/// <summary>Loads a scene at once: every object not kept is destroyed, then the builder runs.</summary>
		public static void LoadLevel(string name)
		{
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) throw new ArgumentException("No scene named " + name);
			foreach (GameObject g in objects.ToList())
				if (!g.transform.root.gameObject.keep) DestroyNow(g);
			Application.loadedLevel = index;
			awakeLater = new List<MonoBehaviour>();
			scenes[index].build();
			List<MonoBehaviour> built = awakeLater;
			awakeLater = null;
			foreach (MonoBehaviour m in built) if (!m.destroyed) Send(m, "Awake");
		}

		internal static void RequestLoad(string name) => levelToLoad = name;

		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour m)) return;
			scripts.Add(m);
			if (awakeLater != null) awakeLater.Add(m);
			else Send(m, "Awake");
		}

		/// <summary>Runs the Starts that are due, as the engine does before a frame's Updates.</summary>
		public static void RunStarts()
		{
			MonoBehaviour m;
			while ((m = scripts.Find(s => !s.started && !s.destroyed)) != null)
			{
				m.started = true;
				Send(m, "Start");
			}
		}

		/// <summary>One frame of Time.deltaTime: Starts, Updates, contacts, due destroys, a requested load.</summary>
		public static void Frame()
		{
			frameCount++;
			RunStarts();
			foreach (MonoBehaviour m in scripts.ToList())
				if (m.started && !m.destroyed) Send(m, "Update");
			Contacts();
			foreach (var d in doomed.ToList())
			{
				if (d.due > Time.time + 0.0001f) continue;
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
			Input.pressed.Clear();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadLevel(name);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls the script's message by name if it has one; an exception is printed and the frame goes on.</summary>
		internal static void Send(MonoBehaviour m, string message, params object[] args)
		{
			Type type = m.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
				methods[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null || method.GetParameters().Length != args.Length) return;
			try { method.Invoke(m, args); }
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception in " + type.Name + "." + message + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		static void SendAll(GameObject g, string message, object arg)
		{
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
				if (!m.destroyed) Send(m, message, arg);
		}

		internal static void Doom(Object obj, float t) => doomed.Add((obj, Time.time + t));

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in g.components) c.destroyed = true;
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
				scripts.RemoveAll(s => ReferenceEquals(s.gameObject, g));
			}
			else ((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		/// <summary>
		/// Clones the hierarchy into the scene; fields of the clone's components that point into the
		/// original's hierarchy are pointed at the clone's counterparts.
		/// </summary>
		internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			GameObject root = Clone(original, null, map, made);
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (Component c in made)
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(c);
						if (value is Object o && map.TryGetValue(o, out Object counterpart)) f.SetValue(c, counterpart);
						else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
						{
							var copy = (Object[])array.Clone();
							for (int i = 0; i < copy.Length; i++)
								if (copy[i] != null && map.TryGetValue(copy[i], out Object e)) copy[i] = e;
							f.SetValue(c, copy);
						}
					}
			foreach (Component c in made) Added(c);
			return root;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			var g = new GameObject(source.name) { tag = source.tag };
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				var copy = (Component)c.Copy();
				copy.gameObject = g;
				if (copy is MonoBehaviour m) m.started = false;
				g.components.Add(copy);
				map[c] = copy;
				made.Add(copy);
			}
			foreach (Transform child in source.transform.children) Clone(child.gameObject, g.transform, map, made);
			return g;
		}

		static IEnumerable<Collider> Colliders() =>
			objects.Where(g => !g.destroyed).Select(g => g.GetComponent<Collider>()).Where(c => c != null);

		/// <summary>Pairs of boxes that overlap now and did not on the frame before get their enter messages.</summary>
		static void Contacts()
		{
			List<Collider> all = Colliders().ToList();
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider a, Collider b)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (!all[i].Overlaps(all[j])) continue;
					now.Add((all[i], all[j]));
					if (!touching.Contains((all[i], all[j]))) entered.Add((all[i], all[j]));
				}
			touching = now;
			foreach (var (a, b) in entered)
			{
				if (a.isTrigger || b.isTrigger)
				{
					SendAll(a.gameObject, "OnTriggerEnter", b);
					SendAll(b.gameObject, "OnTriggerEnter", a);
				}
				else
				{
					SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
					SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
				}
			}
		}

		/// <summary>The nearest box that the ray enters within maxDistance; a box the ray starts in is not hit.</summary>
		internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders())
			{
				Vector3 low = c.transform.position - c.size * 0.5f, high = c.transform.position + c.size * 0.5f;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int axis = 0; axis < 3; axis++)
				{
					float o = origin[axis], v = d[axis];
					if (Math.Abs(v) < 1e-9f)
					{
						if (o <= low[axis] || o >= high[axis]) exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (low[axis] - o) / v, t2 = (high[axis] - o) / v;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter > 0 && enter <= exit && enter <= maxDistance && enter < hit.distance) hit.distance = enter;
			}
			return hit.distance <= maxDistance;
		}
	}
}
