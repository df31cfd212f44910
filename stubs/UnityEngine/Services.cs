// Stand-in for Unity's engine services (Time, Debug, PlayerPrefs, Application, SystemInfo, Input,
// Screen) and attributes: plain, written from the callers in src/. Debug writes to the console;
// PlayerPrefs are kept in a file under Application.persistentDataPath; Input reports the host's taps and keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float timeScale = 1f;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Every line logged, for the host's output and for tests to read.</summary>
		public static event Action<LogType, string> logged;

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text);
			logged?.Invoke(type, text);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, object>();
				return values;
			}
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
		}
		/// <summary>Forgets what was read, so the next read loads the file of the current data folder.</summary>
		public static void Reload() { values = null; }

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, (long)value); }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		static string dataPath;
		/// <summary>The host sets the data folder; unset, a folder under the system's temp folder.</summary>
		public static string persistentDataPath
		{
			get { return dataPath ?? Path.Combine(Path.GetTempPath(), "Program"); }
			set { dataPath = value; PlayerPrefs.Reload(); }
		}
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static ThreadPriority backgroundLoadingPriority;
		public static readonly List<string> openedUrls = new List<string>();
		public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { EngineLoop.quit = true; }
	}

	public static class SystemInfo
	{
		/// <summary>The same on every start on this machine, as a device's id is: a hash of the machine's id, or of its name.</summary>
		public static string deviceUniqueIdentifier = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(
			File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName))).ToLowerInvariant();
		public static string deviceModel { get { return Environment.OSVersion.Platform.ToString(); } }
		public static string deviceName { get { return Environment.MachineName; } }
	}

	public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Nothing is touched; the mouse is pressed where the host taps, and a key is released where it asks.</summary>
	public static class Input
	{
		static Vector3 mouse;
		static int pressedFrame = -1;
		/// <summary>The host taps the screen: the mouse moves there, its button is down during the next frame and up during the one after.</summary>
		public static void Tap(Vector3 position) { mouse = new Vector3(position.x, position.y, 0); pressedFrame = EngineLoop.frameCount + 1; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return 0; } }
		public static bool anyKey { get { return false; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
		public static bool GetKey(KeyCode key) { return false; }
		static KeyCode released;
		static int releasedFrame = -1;
		/// <summary>The host or a test releases a key: GetKeyUp answers true for it during the next frame only.</summary>
		public static void ReleaseKey(KeyCode key) { released = key; releasedFrame = EngineLoop.frameCount + 1; }
		internal static void Reset() { releasedFrame = -1; pressedFrame = -1; mouse = Vector3.zero; }
		public static bool GetKeyUp(KeyCode key) { return key == released && EngineLoop.frameCount == releasedFrame; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return button == 0 && EngineLoop.frameCount == pressedFrame; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineLoop.frameCount == pressedFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && EngineLoop.frameCount == pressedFrame + 1; }
		public static float GetAxis(string axisName) { return 0f; }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 160;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
