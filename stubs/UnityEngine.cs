// Stand-in for the Unity engine (namespace UnityEngine): only the members that src/ calls, plus
// Engine.Frame and Engine.Click for a host that runs the frames. There is no screen: what a player
// would see or hear prints one line to standard output.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		/// <summary>
		/// Only a null test here; Unity's operator also reports a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;
		public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;
	}

	public class GameObject : Object
	{
		public static List<GameObject> all = new List<GameObject>();
		public List<Component> components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public bool keep;
		public GameObject(string name) { this.name = name; all.Add(this); transform = AddComponent<Transform>(); }
		/// <summary>
		/// Matches the exact name only; Unity's Find also skips inactive objects and reads a name
		/// with slashes as a path.
		/// </summary>
		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name);
		public Component AddComponent(Type type)
		{
			// No Awake call and no RequireComponent handling here, unlike Unity, which runs Awake
			// on adding and adds required components first.
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal bool alive => GameObject.all.Contains(gameObject);
		public Transform transform => gameObject.transform;
		public Camera camera => gameObject.camera;
		public Renderer renderer => gameObject.renderer;
		public GUITexture guiTexture => gameObject.guiTexture;
	}

	public class Transform : Component
	{
		public Vector3 position, localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
		public Vector3 eulerAngles => rotation.eulerAngles;
		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		public void LookAt(Vector3 point)
		{
			var d = point - position;
			rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.routines.Add((this, routine));
		}
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	// A plain orthographic camera looking along its transform's forward axis.
	public class Camera : Component
	{
		public float orthographicSize = 5;
		public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera").Select(g => g.camera).FirstOrDefault(c => c != null);
		public Ray ScreenPointToRay(Vector3 p)
		{
			float unit = orthographicSize * 2 / Screen.height;
			var offset = new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, 0);
			return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 800 by 480 screen; Unity reports the real window size.
		/// </summary>
		public static int width = 800, height = 480;
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(string name) => this.name = name;
	}

	// A screen-space picture: pixelInset is its rectangle in screen pixels.
	public class GUITexture : Component
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public bool HitTest(Vector3 screenPosition) => pixelInset.Contains(screenPosition);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector3 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	// A box centred on its transform, its size the transform's scale.
	public class Collider : Component { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>
		/// Boxes stay axis-aligned whatever their rotation, and a ray starting inside a box hits it
		/// at distance 0; Unity rotates box colliders and misses colliders the ray starts in.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			foreach (var c in GameObject.all.SelectMany(g => g.components).OfType<Collider>().ToList())
			{
				Vector3 o = ray.origin - c.transform.position, d = ray.direction, h = c.transform.localScale * 0.5f;
				float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3; i++)
				{
					float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (near <= far)
				{
					maxDistance = near;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		static Quaternion Axis(float degrees, float ax, float ay, float az)
		{
			float s = MathF.Sin(degrees * Mathf.Deg2Rad / 2);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(degrees * Mathf.Deg2Rad / 2));
		}
		// Unity's order: around z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
		public Vector3 eulerAngles => new Vector3(
			Angle(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Angle(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
			Angle(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
		static float Angle(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Set by the host: the left mouse button, held and released this frame, and the touches of this frame.
	public static class Input
	{
		public static bool button, buttonUp;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButton(int b) => b == 0 && button;
		public static bool GetMouseButtonUp(int b) => b == 0 && buttonUp;
	}

	public static class Application
	{
		public static RuntimePlatform platform;
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		/// <summary>
		/// Loads at once, inside the call, and a name with no builder throws from the dictionary;
		/// Unity switches scene at the next frame and takes fog from the new scene's settings.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Console.WriteLine("LoadLevel " + name);
			GameObject.all.RemoveAll(g => !g.keep);
			RenderSettings.fog = false;
			scenes[name]();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine($"PlayClipAtPoint {clip?.name} {position}");
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			// Finds only a .png under a Resources folder beside the program, and the texture
			// carries its path as a name and no pixels; Unity loads any asset type from the build.
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Texture2D(path) : null;
		}
	}

	public class WaitForSeconds
	{
		internal float until;
		public WaitForSeconds(float seconds) => until = Time.time + seconds;
	}

	// An HTTP GET, started at once; a coroutine that yields it resumes when it is done.
	public class WWW
	{
		public string url, error;
		public byte[] bytes;
		readonly Task task;
		public WWW(string url) { this.url = url; task = Get(); }
		async Task Get()
		{
			try
			{
				var response = await new HttpClient().GetAsync(url);
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
		public bool isDone => task.IsCompleted;
		public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
		/// <summary>
		/// Names a new texture after the URL without decoding the bytes; Unity decodes the
		/// downloaded image.
		/// </summary>
		public Texture2D texture => new Texture2D(url);
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// The engine's loop, run by the host one frame at a time.
	public static class Engine
	{
		public class Invoke { public MonoBehaviour owner; public string method; public float next, rate; }
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
		internal static List<Invoke> invokes = new List<Invoke>();

		/// <summary>
		/// GetMethod with only a signature finds public methods, so a private Update or Start is
		/// never called; Unity calls private ones too.
		/// </summary>
		static object Call(MonoBehaviour b, string method) => b.alive ? b.GetType().GetMethod(method, Type.EmptyTypes)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null) : null;

		static void Each(string method, IEnumerable<MonoBehaviour> behaviours)
		{
			foreach (var b in behaviours.ToList()) Call(b, method);
		}

		static bool Due(object wait) => wait is WaitForSeconds w ? Time.time >= w.until : !(wait is WWW www) || www.isDone;

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			var live = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in live.Where(b => !b.started))
			{
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
			}
			Each("Update", live);
			routines.RemoveAll(r => !r.owner.alive);
			foreach (var r in routines.ToList())
				if (r.owner.alive && Due(r.routine.Current) && !r.routine.MoveNext()) routines.Remove(r);
			foreach (var i in invokes.ToList())
				while (invokes.Contains(i) && i.owner.alive && i.next <= Time.time)
				{
					i.next += i.rate;
					Call(i.owner, i.method);
				}
			Each("LateUpdate", live);
			foreach (var cam in GameObject.all.Select(g => g.camera).Where(c => c != null).ToList())
			{
				var onCamera = cam.gameObject.components.OfType<MonoBehaviour>();
				Each("OnPreRender", onCamera);
				Each("OnPostRender", onCamera);
			}
		}

		// A press and a release at a screen point, a frame each: a touch on a phone, else the left mouse button.
		public static void Click(float x, float y, float seconds)
		{
			bool phone = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
			Input.mousePosition = new Vector3(x, y, 0);
			foreach (var down in new[] { true, false })
			{
				// Unity by default also reports a touch as the left mouse button; here a phone
				// click sets only the touch.
				if (phone) Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = down ? TouchPhase.Began : TouchPhase.Ended } };
				else (Input.button, Input.buttonUp) = (down, !down);
				Frame(seconds);
			}
			(Input.touches, Input.buttonUp) = (new Touch[0], false);
		}
	}
}
