// Stand-in for the iTween plug-in: one component per tween on the tweened object, moving its
// value linearly over game time (every ease type), then sending oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A running tween. Keys of the argument tables are case-insensitive; a tween of a kind that starts
/// stops the running tweens of the same kind on its object, as iTween does.
/// </summary>
public class iTween : MonoBehaviour {
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch }
	public enum LoopType { none, loop, pingPong }
	enum Kind { Move, MoveBy, Scale, Rotate, RotateBy, Fade }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	LoopType loop;
	bool started, dead, back, hasTo;
	Vector3 from, to;
	float alpha;
	List<Component> graphics;
	List<float> alphas;

	/// <summary>Builds an argument table from name, value pairs.</summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i].ToString()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.RotateBy, args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }

	/// <summary>Sets the scale to the given one now and tweens it back to the current one.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args, true); }

	/// <summary>Removes every tween of that object (not of its children).</summary>
	public static void Stop(GameObject target) {
		if (!target)
			return;
		foreach (iTween t in target.GetComponents<iTween>())
			t.Kill();
	}

	static iTween Launch(GameObject target, Kind kind, Hashtable args, bool scaleFrom = false) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args)
			t.args[e.Key.ToString()] = e.Value;
		// Only time, delay and looptype are read here, and the target keys are read later. The
		// iTween keys speed, easetype and islocal are ignored in this stub, so every tween runs
		// over its time in world space. Of the callbacks, only oncomplete is ever sent, never
		// onstart or onupdate.
		t.time = t.Number("time", 1f);
		t.delay = t.Number("delay", 0f);
		object l = t.args["looptype"];
		t.loop = l is LoopType lt ? lt : l != null ? (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true) : LoopType.none;
		if (scaleFrom) {
			t.to = target.transform.localScale;
			t.hasTo = true;
			target.transform.localScale = t.Target(t.to);
		}
		if (t.delay <= 0f)
			t.Begin();
		return t;
	}

	float Number(string key, float fallback) {
		object v = args[key];
		return v == null ? fallback : Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>The vector named by the kind's key, with x/y/z keys overriding its parts.</summary>
	Vector3 Target(Vector3 current) {
		string key = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : kind == Kind.Rotate ? "rotation" : "amount";
		bool by = kind == Kind.MoveBy || kind == Kind.RotateBy;
		object v = args[key];
		Vector3 r = v is Vector3 p ? p : v is Transform tr ? (kind == Kind.Scale ? tr.localScale : kind == Kind.Move ? tr.position : tr.rotation.eulerAngles) : by ? Vector3.zero : current;
		if (args.ContainsKey("x")) r.x = Number("x", 0f);
		if (args.ContainsKey("y")) r.y = Number("y", 0f);
		if (args.ContainsKey("z")) r.z = Number("z", 0f);
		return r;
	}

	/// <summary>Captures the start value when the delay is over.</summary>
	void Begin() {
		started = true;
		foreach (iTween o in GetComponents<iTween>())
			if (o != this && o.started && !o.dead && Same(o.kind, kind))
				o.Kill();
		switch (kind) {
		case Kind.Move: from = transform.position; to = Target(from); break;
		case Kind.MoveBy: from = transform.position; to = from + Target(from); break;
		case Kind.Scale: from = transform.localScale; if (!hasTo) to = Target(from); break;
		case Kind.Rotate:
			from = transform.rotation.eulerAngles;
			Vector3 e = Target(from);
			to = from + new Vector3(Turn(e.x - from.x), Turn(e.y - from.y), Turn(e.z - from.z));
			break;
		case Kind.RotateBy: from = transform.rotation.eulerAngles; to = from + Target(from) * 360f; break;
		case Kind.Fade:
			alpha = Number("alpha", Number("a", 0f));
			graphics = new List<Component>();
			alphas = new List<float>();
			foreach (Component c in GetComponentsInChildren<Component>(true))
				if (c is Image || c is Text || c is SpriteRenderer) {
					graphics.Add(c);
					alphas.Add(GetColor(c).a);
				}
			break;
		}
	}

	static bool Same(Kind a, Kind b) {
		return a == b || (a == Kind.Move || a == Kind.MoveBy) && (b == Kind.Move || b == Kind.MoveBy) || (a == Kind.Rotate || a == Kind.RotateBy) && (b == Kind.Rotate || b == Kind.RotateBy);
	}

	/// <summary>Shortest turn for an angle difference, in -180..180.</summary>
	static float Turn(float d) {
		d %= 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	static Color GetColor(Component c) {
		return c is Image i ? i.color : c is Text t ? t.color : ((SpriteRenderer)c).color;
	}

	void Apply(float p) {
		switch (kind) {
		case Kind.Move: case Kind.MoveBy: transform.position = from + (to - from) * p; break;
		case Kind.Scale: transform.localScale = from + (to - from) * p; break;
		case Kind.Rotate: case Kind.RotateBy: transform.rotation = Quaternion.Euler(from + (to - from) * p); break;
		case Kind.Fade:
			for (int i = 0; i < graphics.Count; i++) {
				Component c = graphics[i];
				if (!c)
					continue;
				Color col = GetColor(c);
				col.a = alphas[i] + (alpha - alphas[i]) * p;
				if (c is Image im) im.color = col; else if (c is Text tx) tx.color = col; else ((SpriteRenderer)c).color = col;
			}
			break;
		}
	}

	void Update() {
		if (dead)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (!started)
			Begin();
		float t = elapsed - delay;
		if (t < time) {
			Apply(back ? 1f - t / time : t / time);
			return;
		}
		Apply(back ? 0f : 1f);
		if (loop == LoopType.none)
			Kill();
		else {
			elapsed = delay;
			back = loop == LoopType.pingPong && !back;
		}
		Complete();
	}

	/// <summary>Sends oncomplete (with oncompleteparams when given) to its target.</summary>
	void Complete() {
		object name = args["oncomplete"];
		if (name == null)
			return;
		object tg = args["oncompletetarget"];
		GameObject target = tg == null ? gameObject : tg is Component c ? (c ? c.gameObject : null) : tg as GameObject;
		if (!target)
			return;
		target.SendMessage(name.ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	void Kill() {
		dead = true;
		Destroy(this);
	}
}
