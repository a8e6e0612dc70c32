// Stand-in for the Unity engine: the player loop, and the host-side surface through which the host
// program (or a test) feeds the engine what a device would: screen, touches, keys, frame time,
// language, reachability, editor or player. Everything public in EngineHost is host-side only.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		// ---- host-side surface ----
		public static string AssetsFolder = FindAssetsFolder();
		public static string PersistentFolder = Path.Combine(Path.GetTempPath(), "standin-persistent");
		public static int ScreenWidth = 360, ScreenHeight = 640;
		public static SystemLanguage Language = SystemLanguage.English;
		public static bool IsEditor;
		public static float FrameTime = 1f / 30f;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string DeviceModel = "Stand-in device";
		public static string GraphicsDeviceName = "Stand-in GPU";
		public static bool QuitRequested;

		public static void TouchDown(float x, float y) { Input.Enqueue(TouchPhase.Began, x, y); }
		public static void TouchMove(float x, float y) { Input.Enqueue(TouchPhase.Moved, x, y); }
		public static void TouchUp() { Input.Enqueue(TouchPhase.Ended, float.NaN, float.NaN); }
		public static void PressKey(KeyCode key) { Input.s_keysNext.Add(key); }
		// Characters the keyboard gives next frame, as Input.inputString.
		public static void TypeText(string text) { Input.s_inputNext += text; }
		// The device sends the app to the background, or brings it back.
		public static void Pause(bool pause) { Send("OnApplicationPause", pause); }

		// One frame of the player loop.
		public static void RunFrame()
		{
			Time.deltaTime = FrameTime;
			Input.BeginFrame();
			foreach (MonoBehaviour mb in Scripts()) {
				if (!mb.m_started && mb.IsRunning) mb.CallStart();
			}
			Send("FixedUpdate");
			SendMouseEvents();
			Send("Update");
			foreach (MonoBehaviour mb in Scripts()) {
				if (mb.IsRunning) mb.ResumeCoroutines();
			}
			Send("LateUpdate");
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (!c.m_destroyed && !(c is MonoBehaviour) && (b == null || b.enabled)) c.EngineTick();
				}
			}
			Object.FlushDestroyQueue();
			// Application.Quit ends the player at the end of the frame.
			if (QuitRequested) Send("OnApplicationQuit");
		}

		// ---- engine side ----
		static List<GameObject> s_objects = new List<GameObject>();
		static GameObject s_mouseTarget;

		static string FindAssetsFolder()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
				string p = Path.Combine(d.FullName, "Assets");
				if (Directory.Exists(Path.Combine(p, "Resources"))) return p;
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }

		internal static List<GameObject> SceneObjects()
		{
			return s_objects.FindAll(go => go.IsInScene);
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects()) {
				foreach (Component c in go.m_components) {
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		static void Send(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Scripts()) {
				if (mb.IsRunning && mb.m_started) mb.SendMessageNow(message, args);
			}
		}

		// Enabled cameras of active objects, the one drawn last (highest depth) first.
		internal static List<Camera> Cameras()
		{
			List<Camera> list = new List<Camera>();
			foreach (GameObject go in SceneObjects()) {
				Camera c = go.GetComponent<Camera>();
				if (c != null && c.enabled && go.activeInHierarchy) list.Add(c);
			}
			list.Sort((a, b) => b.depth.CompareTo(a.depth));
			return list;
		}

		// The object whose collider the first camera that sees something there hits first.
		static GameObject HitObject(Vector2 pos)
		{
			foreach (Camera cam in Cameras()) {
				if (!cam.pixelRect.Contains(pos)) continue;
				Ray ray = cam.ScreenPointToRay(pos);
				GameObject best = null;
				float bestDistance = cam.farClipPlane;
				foreach (GameObject go in SceneObjects()) {
					if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
					foreach (Component c in go.m_components) {
						RaycastHit hit;
						Collider col = c as Collider;
						if (col != null && col.Raycast(ray, out hit, bestDistance)) {
							best = go;
							bestDistance = hit.distance;
						}
					}
				}
				if (best != null) return best;
			}
			return null;
		}

		static void SendToObject(GameObject go, string message)
		{
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.IsRunning) mb.SendMessageNow(message);
			}
		}

		// OnMouseDown / OnMouseUp / OnMouseUpAsButton for the first touch.
		static void SendMouseEvents()
		{
			if (Input.touchCount == 0) return;
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began) {
				s_mouseTarget = HitObject(t.position);
				if (s_mouseTarget != null) SendToObject(s_mouseTarget, "OnMouseDown");
			}
			else if (t.phase == TouchPhase.Ended && s_mouseTarget != null) {
				GameObject target = s_mouseTarget;
				s_mouseTarget = null;
				SendToObject(target, "OnMouseUp");
				if (HitObject(t.position) == target) SendToObject(target, "OnMouseUpAsButton");
			}
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	// One finger: each frame takes the next queued change of the host's touch, else the finger
	// stays where it is.
	public static class Input
	{
		static Queue<Touch> s_events = new Queue<Touch>();
		static Touch[] s_touches = new Touch[0];
		static bool s_down;
		static Vector2 s_position;
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>();
		static string s_inputString = string.Empty;
		internal static string s_inputNext = string.Empty;

		public static bool multiTouchEnabled = true;

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		// A key the host presses is held for one frame.
		public static bool GetKey(KeyCode key) { return s_keysDown.Contains(key); }
		public static string inputString { get { return s_inputString; } }

		internal static void Enqueue(TouchPhase phase, float x, float y)
		{
			Touch t = new Touch();
			t.phase = phase;
			t.position = new Vector2(x, y);
			s_events.Enqueue(t);
		}

		internal static void BeginFrame()
		{
			s_keysDown = s_keysNext;
			s_keysNext = new HashSet<KeyCode>();
			s_inputString = s_inputNext;
			s_inputNext = string.Empty;
			Touch t = new Touch();
			if (s_events.Count > 0) {
				t = s_events.Dequeue();
				if (float.IsNaN(t.position.x)) t.position = s_position;
			}
			else if (s_down) {
				t.phase = TouchPhase.Stationary;
				t.position = s_position;
			}
			else {
				s_touches = new Touch[0];
				return;
			}
			t.deltaPosition = t.phase == TouchPhase.Began ? Vector2.zero : t.position - s_position;
			t.deltaTime = Time.deltaTime;
			t.tapCount = 1;
			s_position = t.position;
			s_down = t.phase != TouchPhase.Ended;
			s_touches = new Touch[] { t };
		}
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return EngineHost.DeviceModel; } }
		public static string graphicsDeviceName { get { return EngineHost.GraphicsDeviceName; } }
	}

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41 }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static string dataPath { get { return EngineHost.AssetsFolder; } }

		// The Android player's form, jar:file://<folder>!/assets; a plain folder in the editor.
		public static string streamingAssetsPath
		{
			get {
				string folder = Path.Combine(EngineHost.AssetsFolder, "StreamingAssets");
				return EngineHost.IsEditor ? folder : "jar:file://" + folder + "!/assets";
			}
		}

		public static string persistentDataPath { get { return EngineHost.PersistentFolder; } }
		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }

		// Prints the address and opens nothing.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		// Ends the host's loop.
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			EngineHost.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// Kept in a file in the persistent data folder.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_prefs;

		static string FilePath { get { return Path.Combine(EngineHost.PersistentFolder, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Prefs
		{
			get {
				if (s_prefs == null) {
					s_prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) s_prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return s_prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.PersistentFolder);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Prefs) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
