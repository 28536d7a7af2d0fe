// Stand-in for the Unity engine: Debug, Application, PlayerPrefs (a file), Resources (host registry), WWW (real download), Android Java bridge (a device with no other app), Social (local platform).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	/// <summary>Lines go to EngineHost.Logged, and to the console when EngineHost.Echo.</summary>
	public static class Debug {
		internal static void Write(string line) {
			Engine.logged.Add(line);
			if (EngineHost.Echo) Console.Out.WriteLine(line);
		}
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogException(Exception exception) => Write("Exception: " + exception);
	}


	public static class Application {
		internal static string persistentDataPathValue;
		/// <summary>GAME_DATA_PATH, else ./gamedata; EngineHost.Reset overrides it.</summary>
		public static string persistentDataPath {
			get {
				if (persistentDataPathValue == null) {
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					persistentDataPathValue = Path.GetFullPath(string.IsNullOrEmpty(env) ? "gamedata" : env);
				}
				Directory.CreateDirectory(persistentDataPathValue);
				return persistentDataPathValue;
			}
		}
		public static string identifier { get; set; } = "com.example.blockpuzzle";
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor => false;
		/// <summary>No browser here: logs "[url] &lt;url&gt;".</summary>
		public static void OpenURL(string url) => Debug.Log("[url] " + url);
		/// <summary>Sets EngineHost.QuitRequested; the host ends its loop.</summary>
		public static void Quit() { EngineHost.QuitRequested = true; Debug.Log("[app] quit"); }
	}

	/// <summary>Key/value store kept in persistentDataPath/playerprefs.txt (lines "type key value", escaped), written on every change.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }
		internal static void Load() {
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] p = line.Split(' ', 3);
				if (p.Length < 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace(" ", "\\s").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i]; b.Append(c == 's' ? ' ' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		public static void Save() {
			var sb = new StringBuilder();
			foreach (var kv in Values) {
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(t).Append(' ').Append(Escape(kv.Key)).Append(' ').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>What the host registered (EngineHost.RegisterPrefab / RegisterResource), else null.</summary>
	public static class Resources {
		public static Object Load(string path) {
			if (Engine.prefabs.ContainsKey(path)) {
				if (!Engine.templates.TryGetValue(path, out GameObject t) || !t) Engine.templates[path] = t = Engine.BuildPrefab(path, true);
				return t;
			}
			return Engine.resources.TryGetValue(path, out Object o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}

	/// <summary>A real download (System.Net.Http; file:// read from disk), done when a coroutine waits on it or a result is read.</summary>
	public class WWW : IDisposable {
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		byte[] data;
		string err;
		bool done;
		public string url { get; }
		public WWW(string url) { this.url = url; }
		internal void Complete() {
			if (done) return;
			done = true;
			try {
				var uri = new Uri(url);
				if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
				else {
					var resp = client.GetAsync(uri).GetAwaiter().GetResult();
					data = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) { err = e.Message; data = new byte[0]; }
		}
		public bool isDone { get { Complete(); return done; } }
		public float progress => isDone ? 1f : 0f;
		public string error { get { Complete(); return err; } }
		public byte[] bytes { get { Complete(); return data; } }
		public string text => Encoding.UTF8.GetString(bytes ?? new byte[0]);
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes ?? new byte[0]); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes ?? new byte[0]);
		public void Dispose() { }
	}

	/// <summary>A stand-in Android device on which no other app is installed: package lookups find nothing.</summary>
	public class AndroidJavaObject : IDisposable {
		public string className { get; }
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) {
			if (methodName == "startActivity") Debug.Log("[android] startActivity");
		}
		public T Call<T>(string methodName, params object[] args) {
			if (typeof(T) == typeof(AndroidJavaObject)) {
				if (methodName == "getLaunchIntentForPackage" || methodName == "getPackageInfo") return default; // nothing installed
				if (methodName.StartsWith("set") || methodName == "putExtra") return (T)(object)this;
				return (T)(object)new AndroidJavaObject(methodName);
			}
			return default;
		}
		public T GetStatic<T>(string fieldName) {
			if (typeof(T) == typeof(string)) return (T)(object)(className + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
			return default;
		}
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>Social API: delegates to Social.Active (default: a local platform without a sign-in service).</summary>
	public static class Social {
		static ISocialPlatform active;
		public static ISocialPlatform Active { get => active ??= new LocalPlatform(); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

		class LocalPlatform : ISocialPlatform, ILocalUser {
			public ILocalUser localUser => this;
			public bool authenticated => false;
			public string userName => "";
			public string id => "0";
			public void Authenticate(Action<bool> callback) { Debug.Log("[social] sign-in failed: no platform"); callback?.Invoke(false); }
			public void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("[social] no platform: score not reported"); callback?.Invoke(false); }
			public void ShowLeaderboardUI() => Debug.Log("[social] no platform: no leaderboard");
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}
