// The host: does Unity's part. It holds the scenes, runs the frames at a fixed step and passes on the device's input
// (taps on wired objects, swipes as touches); after each input line it tells the screens shown and their texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const float FrameTime = 1f / 60;

	/// <summary>A new player on the given save folder, starting with the Logo scene.</summary>
	public static void Start(string saveFolder)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		Application.persistentDataPath = Path.GetFullPath(saveFolder);
		Directory.CreateDirectory(Application.persistentDataPath);
		Engine.sceneBuilder = Scenes.Build;
		Scenes.Build("Logo");
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Engine.Step(FrameTime);
	}

	public static void Quit() { Engine.Quit(); }

	/// <summary>Runs one input line; false once it was "quit".</summary>
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try
		{
			switch (w[0])
			{
				case "wait": Wait(Number(w[1])); break;
				case "tap": if (!Tap(line.Trim().Substring(4).Trim())) Console.WriteLine("no object to tap: " + w[1]); break;
				case "swipe": Swipe(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4]), w.Length > 5 ? int.Parse(w[5]) : 1); break;
				case "quit": Quit(); return false;
				default: Console.WriteLine("unknown input: " + line); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
		}
		return true;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>A tap on the active object at this path: a touch down on it, then up, calling its wiring on the way.</summary>
	public static bool Tap(string path)
	{
		GameObject go = Find(path);
		if (!go) return false;
		Vector2 at = Pixel(go.transform.position);
		Touches(TouchPhase.Began, new[] { at });
		foreach (Wiring w in go.GetComponents(typeof(Wiring))) w.Fire(true);
		Touches(TouchPhase.Ended, new[] { at });
		foreach (Wiring w in go.GetComponents(typeof(Wiring))) w.Fire(false);
		Input.touches = new Touch[0];
		Engine.Step(FrameTime);
		return true;
	}

	/// <summary>A swipe in screen pixels with one or more fingers side by side, over twelve frames.</summary>
	public static void Swipe(float x1, float y1, float x2, float y2, int fingers)
	{
		const int steps = 10;
		for (int i = 0; i <= steps + 1; i++)
		{
			float t = Math.Min(i, steps) / (float)steps;
			Vector2[] at = new Vector2[fingers];
			for (int f = 0; f < fingers; f++) at[f] = new Vector2(x1 + (x2 - x1) * t + 120 * f, y1 + (y2 - y1) * t);
			Touches(i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved, at);
		}
		Input.touches = new Touch[0];
		Engine.Step(FrameTime);
	}

	static void Touches(TouchPhase phase, Vector2[] at)
	{
		Touch[] touches = new Touch[at.Length];
		for (int f = 0; f < at.Length; f++) touches[f] = new Touch { fingerId = f, position = at[f], phase = phase };
		Input.touches = touches;
		Engine.Step(FrameTime);
	}

	/// <summary>An active object on the screen whose path ends with the given one; "(Clone)" in names is passed over.</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Trim('/').Split('/');
		foreach (GameObject root in Engine.Roots())
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				Transform at = t;
				bool match = t.gameObject.activeInHierarchy;
				for (int i = parts.Length - 1; i >= 0 && match; i--, at = at.parent)
					match = at != null && Plain(at.name) == parts[i];
				if (match && OnScreen(t.position)) return t.gameObject;
			}
		return null;
	}

	static string Plain(string name) { return name.Replace("(Clone)", ""); }

	/// <summary>The screen names the game uses for the screen components that are shown now.</summary>
	static readonly Dictionary<Type, string> screenNames = new Dictionary<Type, string> {
		{ typeof(StartScreen), "Start" }, { typeof(SettingsScreen), "Settings" }, { typeof(ThemesPanel), "ThemeSelection" },
		{ typeof(LevelInfoScreen), "LevelInfo" }, { typeof(GameScreen), "Game" }, { typeof(GameEndScreen), "GameEnd" },
		{ typeof(UnlockPanel), "UnlockPanel" }, { typeof(LockPanel), "LockPanel" }
	};

	public static List<string> Screens()
	{
		List<string> shown = new List<string>();
		foreach (MonoBehaviour mb in Shown()) shown.Add(screenNames[mb.GetType()]);
		return shown;
	}

	/// <summary>Active screens within the camera's height: the themes panel parks itself at y 30 when it is not shown.</summary>
	static List<MonoBehaviour> Shown()
	{
		List<MonoBehaviour> shown = new List<MonoBehaviour>();
		foreach (GameObject root in Engine.Roots())
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
				if (screenNames.ContainsKey(mb.GetType()) && mb.gameObject.activeInHierarchy && OnScreen(mb.transform.position)) shown.Add(mb);
		return shown;
	}

	static Vector2 Pixel(Vector3 p) { return Camera.main ? (Vector2)Camera.main.WorldToScreenPoint(p) : Vector2.zero; }

	static bool OnScreen(Vector3 p)
	{
		return Math.Abs(p.y) < Scenes.WorldHeight / 2 && Math.Abs(p.x) < Scenes.WorldWidth() / 2;
	}

	/// <summary>The shortest end of the object's path that a tap reaches it by.</summary>
	static string TapPath(Transform t)
	{
		string path = Plain(t.name);
		for (Transform at = t.parent; at != null && Find(path) != t.gameObject; at = at.parent) path = Plain(at.name) + "/" + path;
		return path;
	}

	public static string Describe()
	{
		StringBuilder s = new StringBuilder();
		s.AppendFormat(CultureInfo.InvariantCulture, "[{0:F2}s] screens: {1}\n", Time.time, string.Join(", ", Screens()));
		foreach (MonoBehaviour screen in Shown())
			foreach (Text text in screen.GetComponentsInChildren<Text>())
			{
				if (!text.gameObject.activeInHierarchy || string.IsNullOrEmpty(text.text) || !OnScreen(text.transform.position)) continue;
				Vector2 at = Pixel(text.transform.position);
				s.AppendFormat(CultureInfo.InvariantCulture, "  {0}: {1} at ({2:F0}, {3:F0})\n", Plain(text.transform.parent != null ? text.transform.parent.name + "/" + text.name : text.name),
					text.text, at.x, at.y);
			}
		List<string> taps = new List<string>();
		foreach (GameObject root in Engine.Roots())
			foreach (Wiring w in root.GetComponentsInChildren<Wiring>())
			{
				if (!w.gameObject.activeInHierarchy || !OnScreen(w.transform.position)) continue;
				string path = TapPath(w.transform);
				if (!taps.Contains(path)) taps.Add(path);
			}
		if (taps.Count > 0) s.Append("  tap: " + string.Join(", ", taps));
		return s.ToString().TrimEnd('\n');
	}
}
