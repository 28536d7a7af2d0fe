using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHost {
	/// <summary>
	/// The host's commands (click, drag, wait, key, pause, resume, show, quit), each done through the
	/// engine stand-in as Unity would: button presses, touches, frames, application events.
	/// </summary>
	public static class Commands {
		/// <summary>Seconds of frames run after a click, key, resume or drag, so animations end.</summary>
		public static float Settle = 1f;
		/// <summary>True after quit (the command or Application.Quit).</summary>
		public static bool Finished { get; private set; }

		/// <summary>
		/// Settings from the environment: GAME_&lt;FIELD&gt;=value sets VersionConfig's static field
		/// (GAME_DAILY_MODE=1, GAME_SAVE_GAME_DATA=1, GAME_CHANGE_SKIN=1, ...); GAME_SEED seeds Random.
		/// </summary>
		public static void ApplySettings() {
			foreach (FieldInfo f in typeof(VersionConfig).GetFields(BindingFlags.Public | BindingFlags.Static)) {
				string v = Environment.GetEnvironmentVariable("GAME_" + f.Name);
				if (v == null) continue;
				if (f.FieldType == typeof(bool)) f.SetValue(null, v == "1" || v.ToLower() == "true");
				else if (f.FieldType == typeof(int)) f.SetValue(null, int.Parse(v));
				else if (f.FieldType == typeof(string)) f.SetValue(null, v);
			}
			string seed = Environment.GetEnvironmentVariable("GAME_SEED");
			if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
		}

		/// <summary>Registers the scenes, loads the first one and runs until the next scene is up.</summary>
		public static void Start() {
			Finished = false;
			Scenes.RegisterAll();
			EngineHost.LoadScene(Scenes.First);
			EngineHost.Run(Settle);
		}

		/// <summary>Runs one command line; returns the text it prints (the logs go through the stand-ins).</summary>
		public static string Run(string line) {
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#") || Finished) return "";
			string result = "";
			try {
				switch (a[0]) {
				case "click": result = Click(a[1], a.Length > 2 ? a[2] : null); break;
				case "drag": result = Drag(int.Parse(a[1]), a[2], a.Length > 3 ? a[3] : null); break;
				case "wait": EngineHost.Run(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
				case "key":
					if (a[1] != "escape") return "unknown key: " + a[1];
					EngineHost.KeyUp(KeyCode.Escape);
					EngineHost.Run(Settle);
					break;
				case "pause": EngineHost.ApplicationPause(true); EngineHost.Frame(); break;
				case "resume": EngineHost.ApplicationPause(false); EngineHost.Run(Settle); break;
				case "show": result = Show(); break;
				case "quit": Quit(); break;
				default: return "unknown command: " + line.Trim();
				}
			} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
				return "bad command: " + line.Trim();
			} catch (Exception e) {
				result = "exception: " + e;
			}
			if (EngineHost.QuitRequested) Quit();
			return result;
		}

		/// <summary>Sends OnApplicationQuit (once) and ends the command loop.</summary>
		public static void Quit() {
			if (Finished) return;
			Finished = true;
			EngineHost.ApplicationQuit();
		}

		static IEnumerable<T> Live<T>() where T : Component {
			foreach (GameObject go in EngineHost.AllObjects().ToList())
				if (go && go.activeInHierarchy)
					foreach (T c in go.GetComponents<T>()) yield return c;
		}

		/// <summary>Presses the newest active button named NAME (NAME+ARG first when ARG is given).</summary>
		static string Click(string name, string arg) {
			List<Button> buttons = Live<Button>().ToList();
			Button b = arg != null ? buttons.LastOrDefault(x => x.gameObject.name == name + arg) : null;
			b = b ?? buttons.LastOrDefault(x => x.gameObject.name == name);
			if (b == null) return "no active button " + name + (arg != null ? " " + arg : "") + "\n" + ButtonsLine();
			if (!b.interactable) return "button " + b.gameObject.name + " is not interactable";
			b.onClick.Invoke();
			EngineHost.Run(Settle);
			return "";
		}

		static GameController Controller() {
			return Live<GameController>().FirstOrDefault();
		}

		static void Touch(Vector3 screen, TouchPhase phase) {
			Touch t = new Touch();
			t.position = new Vector2(screen.x, screen.y);
			t.phase = phase;
			EngineHost.SetTouches(t);
			EngineHost.Frame();
		}

		/// <summary>
		/// Picks the block in SLOT with a touch and moves it so that it lands with its top-left cell
		/// at (COL, ROW), or into the magic hat, then lifts the finger.
		/// </summary>
		static string Drag(int slot, string colOrHat, string rowText) {
			GameController gc = Controller();
			if (gc == null) return "drag: no game on screen";
			BlockList list = gc.blockList.GetComponent<BlockList>();
			GameObject block = list.blocks[slot];
			if (!block) return "drag: slot " + slot + " is empty";
			bool hat = colOrHat == "hat";
			int col = hat ? 0 : int.Parse(colOrHat), row = hat ? 0 : int.Parse(rowText);
			Camera cam = Camera.main;
			BoxCollider box = block.GetComponent<BoxCollider>();
			Vector3 grab = cam.WorldToScreenPoint(box ? box.bounds.center : block.transform.position);
			// The game ignores touches while it is paused or an effect runs: try again for a while.
			for (float t = 0; gc.gameObjectToDrag != block; t += 0.25f) {
				if (gc.gameObjectToDrag) {
					Touch(grab, TouchPhase.Ended);
					return "drag: the touch picked " + gc.gameObjectToDrag.name + ", not the block";
				}
				if (t >= 5) return "drag: the game took no touch (paused or busy)";
				if (t > 0) EngineHost.Run(0.25f);
				Touch(grab, TouchPhase.Began);
			}
			Vector3 lifted = block.transform.position;
			Vector3 wanted = hat ? gc.hatBounds.GetComponent<BoxCollider2D>().bounds.center
				: gc.board.GetComponent<Board>().GetBlockPositionForTopLeft(block, col, row);
			Vector3 grabWorld = cam.ScreenToWorldPoint(new Vector3(grab.x, grab.y));
			Vector3 target = cam.WorldToScreenPoint(grabWorld + (wanted - lifted));
			Touch(target, TouchPhase.Moved);
			Touch(target, TouchPhase.Ended);
			EngineHost.Run(Settle);
			if (list.blocks[slot] == block && block) return "drag: the block went back to its slot";
			return hat ? "drag: the block went into the hat" : "drag: placed";
		}

		static bool UnderBoard(Transform t) {
			for (; t != null; t = t.parent)
				if (t.GetComponent<Board>() || t.GetComponent<Block>()) return true;
			return false;
		}

		static string ButtonsLine() {
			return "Buttons: " + string.Join(" ", Live<Button>().Where(b => b.interactable).Select(b => b.gameObject.name));
		}

		/// <summary>The text screen: scene, popups, texts, board, slots, player data, buttons.</summary>
		public static string Show() {
			StringBuilder s = new StringBuilder();
			s.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
			List<string> popups = new List<string>();
			foreach (Canvas c in Live<Canvas>()) {
				GameObject go = c.gameObject;
				if (go.transform.parent != null || Scenes.SceneRoots.Contains(go)) continue;
				string p = go.name.Replace("(Clone)", "");
				Transform img = FindDeep(go.transform, "MainImage");
				if (img && img.GetComponent<Image>().sprite && img.GetComponent<Image>().sprite.name != "MainImage") p += " (MainImage: " + img.GetComponent<Image>().sprite.name + ")";
				popups.Add(p);
			}
			s.AppendLine("Popups: " + (popups.Count > 0 ? string.Join(", ", popups) : "none"));
			foreach (Text t in Live<Text>()) {
				if (UnderBoard(t.transform)) continue;
				string text = (t.text ?? "").Replace("\r\n", " | ").Replace("\n", " | ").Trim();
				if (text.Length > 120) text = "..." + text.Substring(text.Length - 120);
				s.AppendLine(t.gameObject.name + ": " + text);
			}
			foreach (RawImage r in Live<RawImage>())
				if (r.texture) s.AppendLine(r.gameObject.name + ": image " + r.texture.width + "x" + r.texture.height);
			GameController gc = Controller();
			if (gc != null) {
				string[] rows = gc.board.GetComponent<Board>().Describe().TrimEnd('\n').Split('\n');
				s.AppendLine("Board (column across, row down):");
				s.AppendLine("   " + string.Concat(Enumerable.Range(0, rows[0].Length).Select(i => (char)('0' + i % 10))));
				for (int r = 0; r < rows.Length; r++) s.AppendLine(r.ToString().PadLeft(2) + " " + rows[r]);
				GameObject[] blocks = gc.blockList.GetComponent<BlockList>().blocks;
				for (int i = 0; i < blocks.Length; i++) {
					if (!blocks[i]) { s.AppendLine("Slot " + i + ": empty"); continue; }
					// A block tweened in its slot is the hint pulsing.
					bool hint = blocks[i].GetComponent<iTween>() && (blocks[i].transform.position - blocks[i].GetComponent<Block>().posInBlockList).magnitude < 0.01f;
					s.AppendLine("Slot " + i + (hint ? " (pulsing):" : ":"));
					foreach (string l in blocks[i].GetComponent<Block>().Describe().TrimEnd().Split('\n'))
						s.AppendLine("  " + l.TrimEnd());
				}
			}
			GameData d = GameData.GetSharedGamedata();
			s.AppendLine("Player: hats " + d.numMagicHat + ", ads " + (d.isAdmobEnable ? "on" : "off")
				+ ", sound " + (d.isSoundOff ? "off" : "on") + ", music " + (d.isMusicOff ? "off" : "on")
				+ ", skin " + (d.isHex ? ThemeModeController.CurrentSkinIndexHex() : ThemeModeController.CurrentSkinIndex())
				+ ", " + (ThemeModeController.IsDayMode() ? "day" : "night"));
			s.Append(ButtonsLine());
			return s.ToString();
		}

		static Transform FindDeep(Transform t, string name) {
			foreach (Transform c in t) {
				if (c.name == name) return c;
				Transform r = FindDeep(c, name);
				if (r) return r;
			}
			return null;
		}
	}
}
