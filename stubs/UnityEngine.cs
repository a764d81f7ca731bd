// Stand-in for the Unity engine (UnityEngine), the host engine this game was written for. It holds
// only the members the game calls, kept plain, and the frame runner (Engine) that the console host
// calls where Unity's player loop would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, IPhonePlayer, Android }
	public enum SystemLanguage { English }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>
	/// Runs frames as Unity's player loop does: Start before an object's first Update, then Update,
	/// coroutines, tweens and the answers that plug-ins give on a later frame.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Action> later = new List<Action>();

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;

			List<Action> due = later;
			later = new List<Action>();
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Application.LogException(e);
				}
			}

			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					object routine = Call(behaviour, "Start");
					if (routine is IEnumerator)
						behaviour.StartCoroutine((IEnumerator)routine);
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "Update");
			// Only behaviours on active objects are stepped, so a coroutine of a deactivated
			// object waits and resumes on reactivation; Unity stops the coroutines of a
			// deactivated object for good.
			foreach (MonoBehaviour behaviour in Behaviours())
				behaviour.StepCoroutines();

			DG.Tweening.DOTween.Step(deltaTime);
		}

		/// <summary>Runs frames of 1/30 s for the given seconds.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += 1f / 30f)
				Frame(1f / 30f);
		}

		/// <summary>Sends OnApplicationPause to every behaviour, as Unity does when the app leaves or regains the foreground.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "OnApplicationPause", paused);
		}

		/// <summary>Unloads the scene: every object is destroyed and the plug-ins forget their listeners.</summary>
		public static void Reset()
		{
			// OnDisable is sent but OnDestroy is not, unlike Unity, which sends OnDestroy when a
			// scene unloads.
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "OnDisable");
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component component in go.components)
					component.destroyed = true;
			}
			objects.Clear();
			later.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Input.mouseButtons = new bool[3];
			WWW.handler = null;
			Social.reportedScores.Clear();
			Analytics.Analytics.events.Clear();
			DG.Tweening.DOTween.Clear();
			Prime31.AdMob.Reset();
			Prime31.EtceteraAndroid.scheduled.Clear();
			Supersonic.Reset();
		}

		internal static void Later(Action action)
		{
			later.Add(action);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>Calls a message method by name, private ones included, as Unity does.</summary>
		internal static object Call(Component component, string method, params object[] args)
		{
			MethodInfo info = null;
			for (Type type = component.GetType(); type != null && info == null; type = type.BaseType)
				info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
			if (info == null)
				return null;
			try
			{
				return info.Invoke(component, args);
			}
			catch (TargetInvocationException e)
			{
				Application.LogException(e.InnerException);
				return null;
			}
		}
	}

	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component component in go.components)
					if (type.IsInstanceOfType(component))
						return component;
			}
			return null;
		}

		/// <summary>
		/// Does nothing: Engine.Reset destroys this object with all others, whereas in Unity it
		/// would survive the scene change.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>
		/// Copies the original's hierarchy. Fields of the copied components are copied, and those that
		/// point into the original hierarchy are pointed at the copies.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (!(pair.Key is Component) || pair.Key is Transform)
					continue;
				for (Type type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				{
					// Every instance field is copied, private and unserialized ones included;
					// Unity's Instantiate copies serialized fields only, leaving the rest at their
					// defaults.
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(pair.Key);
						Object mapped;
						if (value is Object && copies.TryGetValue((Object)value, out mapped))
							value = mapped;
						field.SetValue(pair.Value, value);
					}
				}
			}
			foreach (Object component in copies.Values)
				if (component is MonoBehaviour)
					((MonoBehaviour)component).Awaken();
			return (T)copies[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			// Every copied object, children included, gets "(Clone)" appended; Unity appends it
			// only to the root of the copy.
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.activeSelf = source.activeSelf;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			foreach (Component component in source.components)
			{
				if (component is Transform)
					continue;
				Component added = (Component)Activator.CreateInstance(component.GetType());
				added.gameObject = copy;
				copy.components.Add(added);
				copies[component] = added;
			}
			foreach (GameObject child in Engine.objects.ToList())
				if (child.transform.parent == source.transform)
					CopyHierarchy(child, copy.transform, copies);
			return copy;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf)
				return;
			activeSelf = value;
			// Only this object's own components get OnEnable or OnDisable; Unity also sends them
			// to children whose activeInHierarchy changes with it.
			foreach (Component component in components.ToList())
				Engine.Call(component, value ? "OnEnable" : "OnDisable");
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Awake and OnEnable run even when the object is inactive; Unity defers them until the
			// object becomes active.
			if (component is MonoBehaviour)
				(component as MonoBehaviour).Awaken();
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName)
		{
			// A method that no component has is skipped silently; Unity's SendMessage logs an
			// error when nothing receives it.
			foreach (Component component in components.ToList())
				Engine.Call(component, methodName);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float waitUntil;
		internal WWW waitFor;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		List<Coroutine> coroutines = new List<Coroutine>();

		internal void Awaken()
		{
			Engine.Call(this, "Awake");
			Engine.Call(this, "OnEnable");
		}

		/// <summary>Runs the routine up to its first yield now, as Unity does.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine();
			coroutine.routine = routine;
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal void StepCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToList())
			{
				if (Time.time < coroutine.waitUntil || (coroutine.waitFor != null && !coroutine.waitFor.isDone))
					continue;
				Advance(coroutine);
			}
		}

		void Advance(Coroutine coroutine)
		{
			coroutine.waitFor = null;
			bool more;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				Application.LogException(e);
				more = false;
			}
			if (!more)
			{
				coroutines.Remove(coroutine);
				return;
			}
			// Any other yielded value, a Coroutine included, resumes on the next frame; Unity
			// makes a yielded Coroutine wait until that routine ends.
			if (coroutine.routine.Current is WaitForSeconds)
				coroutine.waitUntil = Time.time + ((WaitForSeconds)coroutine.routine.Current).seconds;
			else if (coroutine.routine.Current is WWW)
				coroutine.waitFor = (WWW)coroutine.routine.Current;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;
		public Transform parent;

		public Vector3 position
		{
			// Only the parents' offsets are added; their scale and rotation are ignored, unlike
			// Unity, which transforms through both.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Quaternion localRotation
		{
			// Only the z angle is modelled: x and y of eulerAngles and of the quaternion are
			// dropped, unlike Unity's full 3D rotation. For eulerAngles.z = 90, z = sin(45°) ≈
			// 0.707 and w ≈ 0.707.
			get { return new Quaternion(0, 0, (float)Math.Sin(eulerAngles.z * Math.PI / 360), (float)Math.Cos(eulerAngles.z * Math.PI / 360)); }
			set { eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(value.z, value.w) * 360 / Math.PI)); }
		}

		public void Rotate(float x, float y, float z)
		{
			eulerAngles = eulerAngles + new Vector3(x, y, z);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>An orthographic camera whose world units are screen pixels.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x + transform.position.x, position.y + transform.position.y, position.z);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector2 && this == (Vector2)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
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

		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			// t is not clamped, unlike Unity's Color.Lerp, so t = 1.1 from an OutBack ease in
			// DOColor goes past b: from 0 to 1 it gives 1.1.
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public override bool Equals(object other) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public static class Mathf
	{
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float value) { return Math.Abs(value); }
		public static float Sqrt(float value) { return (float)Math.Sqrt(value); }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
			Application.Raise(message.ToString(), string.Empty, LogType.Log);
		}
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Always Android here, whatever machine runs it, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string unityVersion { get { return "5.6.7f1"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string persistentDataPath = ".";
		public static event LogCallback logMessageReceived;

		internal static void Raise(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(condition, stackTrace, type);
		}

		internal static void LogException(Exception e)
		{
			Console.WriteLine(e);
			Raise(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3];

		public static bool GetMouseButton(int button)
		{
			return mouseButtons[button];
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public static class SystemInfo
	{
		public static string operatingSystem = "Android OS 9 / API-28";
		public static string deviceModel = "Console host";
		public static DeviceType deviceType = DeviceType.Handheld;
		public static int maxTextureSize = 4096;
		public static int systemMemorySize = 2048;
	}

	public class WWWForm
	{
		public Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}

		public void AddField(string fieldName, int value)
		{
			fields[fieldName] = value.ToString();
		}
	}

	/// <summary>
	/// Opens no connection: the request is answered on a later frame by <see cref="handler"/>, which
	/// returns the response text or throws; with no handler it ends with an error, as offline.
	/// </summary>
	public class WWW : IDisposable
	{
		public static Func<string, WWWForm, string> handler;

		public string url { get; private set; }
		public WWWForm form { get; private set; }
		public bool isDone { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			this.form = form;
			Engine.Later(delegate
			{
				try
				{
					if (handler == null)
						throw new IOException("Cannot resolve destination host");
					text = handler(url, form);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				isDone = true;
			});
		}

		/// <summary>Nothing to release: the stand-in holds no connection.</summary>
		public void Dispose()
		{
		}
	}

	public class TextAsset
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Reads Resources/path.txt beside the program; null when there is none.</summary>
		public static T Load<T>(string path) where T : TextAsset, new()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file))
				return null;
			T asset = new T();
			asset.text = File.ReadAllText(file);
			return asset;
		}
	}

	/// <summary>Leaderboards: keeps the scores reported, so a run or a test can read them.</summary>
	public static class Social
	{
		public static List<long> reportedScores = new List<long>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reportedScores.Add(score);
			Console.WriteLine("[leaderboard] " + board + ": " + score);
			callback(true);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Scene activeScene = new Scene { name = "Scene Main" };

		public static Scene GetActiveScene()
		{
			return activeScene;
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	/// <summary>Analytics service: keeps the events it was given, so a run or a test can read them.</summary>
	public static class Analytics
	{
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Console.WriteLine("[analytics] " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
			return AnalyticsResult.Ok;
		}
	}
}
