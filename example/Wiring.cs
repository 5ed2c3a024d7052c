// The host's stand-in for a Unity scene's button and event-trigger wiring: a tap on this object calls these methods.
// Each "btn..." button also plays the click through ButtonClick.
using System.Reflection;
using UnityEngine;

public class Wiring : MonoBehaviour
{
	public Component target;
	/// <summary>Called as the finger goes down (an event trigger's PointerDown).</summary>
	public string down;
	/// <summary>Called as the finger comes up (a button's click, an event trigger's PointerUp).</summary>
	public string up;

	public static void Wire(GameObject on, Component target, string up, string down = null)
	{
		Wiring w = on.AddComponent<Wiring>();
		w.target = target;
		w.up = up;
		w.down = down;
		if (on.name.StartsWith("btn") && !on.GetComponent<ButtonClick>()) Wire(on, on.AddComponent<ButtonClick>(), "onClick");
	}

	public void Fire(bool pressed)
	{
		string method = pressed ? down : up;
		if (string.IsNullOrEmpty(method) || !target) return;
		target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
	}
}
