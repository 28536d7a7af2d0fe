// Stand-in for the Firebase Analytics and Remote Config plug-ins: analytics calls are logged;
// remote values are "fetched" from the key=value file named by REMOTE_CONFIG_FILE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Analytics {
	public static class FirebaseAnalytics {
		public static void LogEvent(string name) { Debug.Log("[analytics] event " + name); }
		public static void SetCurrentScreen(string screenName, string screenClass) { Debug.Log("[analytics] screen " + screenName); }
	}
}

namespace Firebase.RemoteConfig {
	/// <summary>A config value kept as text and converted on read (0 / false when it does not parse).</summary>
	public struct ConfigValue {
		readonly string text;
		public ConfigValue(string text) { this.text = text; }
		public string StringValue => text ?? "";
		public double DoubleValue => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0d;
		public long LongValue => long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : (long)DoubleValue;
		public bool BooleanValue => text != null && (text.Trim().ToLowerInvariant() is "true" or "1" or "yes" or "on");
	}

	public static class FirebaseRemoteConfig {
		static readonly object sync = new object();
		static Dictionary<string, string> defaults = new Dictionary<string, string>();
		static Dictionary<string, string> fetched = new Dictionary<string, string>();
		static Dictionary<string, string> active = new Dictionary<string, string>();

		/// <summary>Defaults as text; a list default becomes its items joined by commas.</summary>
		public static void SetDefaults(IDictionary<string, object> values) {
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> kv in values)
				d[kv.Key] = kv.Value is IEnumerable list && !(kv.Value is string) ? string.Join(",", ToStrings(list)) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
			lock (sync)
				defaults = d;
		}

		static IEnumerable<string> ToStrings(IEnumerable list) {
			foreach (object o in list)
				yield return Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads the key=value lines of the file named by REMOTE_CONFIG_FILE ('#' starts a comment);
		/// nothing is fetched when the variable is unset or the file is absent. Returns a completed task.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration) {
			Dictionary<string, string> f = new Dictionary<string, string>();
			string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
				foreach (string line in File.ReadAllLines(path)) {
					int eq = line.IndexOf('=');
					if (eq > 0 && !line.TrimStart().StartsWith("#"))
						f[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			lock (sync)
				fetched = f;
			return Task.CompletedTask;
		}

		/// <summary>Makes the last fetched values the active ones; true when there were any.</summary>
		public static bool ActivateFetched() {
			lock (sync) {
				active = fetched;
				return active.Count > 0;
			}
		}

		/// <summary>The activated value, else the default, else an empty value.</summary>
		public static ConfigValue GetValue(string key) {
			lock (sync)
				return new ConfigValue(active.TryGetValue(key, out string v) || defaults.TryGetValue(key, out v) ? v : null);
		}
	}
}
