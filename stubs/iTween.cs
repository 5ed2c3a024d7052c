// Stand-in for the iTween plug-in: the tweens the game calls (MoveTo, ScaleTo, ColorFrom), run frame by frame on the
// tweened object, then onComplete sent to onCompleteTarget (or to the tweened object); Stop ends them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Hashtable args;
	bool begun;
	float delay, duration, elapsed;
	Vector3 from, to;
	Color colorTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLower()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ColorFrom(GameObject target, Hashtable args)
	{
		SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
		if (renderer == null) return;
		iTween tween = Launch(target, "color", args);
		tween.colorTo = renderer.color;
		Color start = renderer.color;
		// Only the "a" key is read. iTween's ColorFrom also takes r, g, b and color.
		if (args.ContainsKey("a")) start.a = Convert.ToSingle(args["a"]);
		renderer.color = start;
	}

	/// <summary>A new tween of a kind replaces the running one of that kind, as in iTween.</summary>
	static iTween Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (Component c in target.GetComponents(typeof(iTween)))
			if (((iTween)c).kind == kind) Remove((iTween)c);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		return tween;
	}

	public static void Stop(GameObject target)
	{
		if (!target) return;
		foreach (Component c in target.GetComponents(typeof(iTween))) Remove((iTween)c);
	}

	static void Remove(iTween tween)
	{
		tween.enabled = false;
		Destroy(tween);
	}

	float Value(string key, float current) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current; }

	void Begin()
	{
		begun = true;
		from = kind == "scale" ? transform.localScale : transform.position;
		to = new Vector3(Value("x", from.x), Value("y", from.y), Value("z", from.z));
		if (args.ContainsKey("time")) duration = Convert.ToSingle(args["time"]);
		else if (args.ContainsKey("speed")) duration = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		else duration = 1;
	}

	public virtual void Update()
	{
		if (delay > 0) { delay -= Time.deltaTime; return; }
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
		// Progress is linear here. iTween eases by default with easeOutExpo.
		if (kind == "scale") transform.localScale = Vector3.Lerp(from, to, t);
		else if (kind == "move") transform.position = Vector3.Lerp(from, to, t);
		else
		{
			SpriteRenderer renderer = GetComponent<SpriteRenderer>();
			if (renderer != null) { Color c = renderer.color; c.a = Mathf.Lerp(c.a, colorTo.a, t); renderer.color = t >= 1 ? colorTo : c; }
		}
		if (t < 1) return;
		Remove(this);
		if (args.ContainsKey("oncomplete"))
		{
			GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			if (target) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
