// Stand-in for the game engine: objects, components, transforms and the scene they live in.
// It keeps state only; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>Copies the object with its children and components into the running scene.</summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			Transform from = original.transform, to = copy.transform;
			to.position = from.position;
			RectTransform rf = (RectTransform)from, rt = (RectTransform)to;
			rt.sizeDelta = rf.sizeDelta;
			rt.anchoredPosition = rf.anchoredPosition;
			rt.anchorMin = rf.anchorMin;
			rt.anchorMax = rf.anchorMax;
			foreach (Component c in original.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component made = copy.AddComponent(c.GetType());
				for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(made, f.GetValue(c));
					}
				}
			}
			foreach (Transform child in original.transform)
			{
				Instantiate(child.gameObject).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		/// <summary>Removes the object and its children at the end of the frame.</summary>
		public static void Destroy(GameObject obj)
		{
			Engine.destroyed.Add(obj);
		}
	}

	public class GameObject : Object
	{
		public string name;
		public bool activeSelf = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(RectTransform));
			Engine.objects.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		/// <summary>The object first, then its children depth-first; inactive ones are left out.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform)
			{
				child.gameObject.Collect(found);
			}
		}

		/// <summary>The first active object in the scene with this name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject o in Engine.objects)
			{
				if (o.inScene && o.name == name && o.activeInHierarchy)
				{
					return o;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}

	/// <summary>What UI objects have; here every object has one.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, anchoredPosition, anchorMin, anchorMax;
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Run(new Engine.Routine { owner = this, steps = routine });
		}

		/// <summary>Stops the coroutines that this behaviour started.</summary>
		public void StopAllCoroutines()
		{
			Engine.routines.RemoveAll(r => r.owner == this);
		}

		/// <summary>Calls the method by name, private ones too, once the delay has passed.</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Engine.time + time });
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The host's side of the stand-in: the scene's objects, the scene builders and the frame loop.
	/// </summary>
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double due;
		}

		internal class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string levelToLoad;

		/// <summary>Seconds of simulated time since the engine began.</summary>
		public static double time;

		/// <summary>The objects in the running scene.</summary>
		public static List<GameObject> Objects
		{
			get { return objects.FindAll(o => o.inScene); }
		}

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Destroys every object of the running scene and builds the named one.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.ToArray())
			{
				if (o.transform.parent == null)
				{
					Remove(o);
				}
			}
			scenes[name]();
		}

		/// <summary>Keeps the object and its children out of the scene until Instantiate copies it in.</summary>
		public static void MakePrefab(GameObject obj)
		{
			obj.inScene = false;
			foreach (Transform child in obj.transform)
			{
				MakePrefab(child.gameObject);
			}
		}

		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		/// <summary>Calls a message method such as Start or OnMouseDown by name, if the script has it.</summary>
		public static void CallMessage(Component target, string message)
		{
			MethodInfo m;
			string key = target.GetType().FullName + "." + message;
			if (!messages.TryGetValue(key, out m))
			{
				m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			if (m != null)
			{
				m.Invoke(target, null);
			}
		}

		/// <summary>
		/// One frame: Start for behaviours newly active, Update, due invokes and coroutines, then
		/// destruction and a level load asked for during the frame.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			time += deltaTime;
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject o in objects.ToArray())
			{
				if (o.inScene && o.activeInHierarchy)
				{
					foreach (Component c in o.components.ToArray())
					{
						if (c is MonoBehaviour b)
						{
							live.Add(b);
						}
					}
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (!b.started)
				{
					b.started = true;
					CallMessage(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (b.gameObject.activeInHierarchy)
				{
					CallMessage(b, "Update");
				}
			}
			foreach (Pending p in invokes.ToArray())
			{
				if (p.due <= time && invokes.Remove(p))
				{
					CallMessage(p.owner, p.method);
				}
			}
			foreach (Routine r in routines.ToArray())
			{
				if (r.due <= time && routines.Remove(r))
				{
					Run(r);
				}
			}
			foreach (GameObject o in destroyed.ToArray())
			{
				Remove(o);
			}
			destroyed.Clear();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadScene(name);
			}
		}

		internal static void Run(Routine r)
		{
			if (r.steps.MoveNext())
			{
				WaitForSeconds wait = r.steps.Current as WaitForSeconds;
				r.due = time + (wait != null ? wait.seconds : 0.000001);
				routines.Add(r);
			}
		}

		static void Remove(GameObject o)
		{
			if (!objects.Contains(o))
			{
				return;
			}
			foreach (Transform child in o.transform)
			{
				Remove(child.gameObject);
			}
			foreach (Component c in o.components.ToArray())
			{
				CallMessage(c, "OnDestroy");
				routines.RemoveAll(r => r.owner == c);
				invokes.RemoveAll(p => p.owner == c);
			}
			o.transform.SetParent(null, false);
			objects.Remove(o);
		}
	}
}
