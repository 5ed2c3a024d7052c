using UnityEngine;

/// <summary>
/// Values an animation publishes for the scripts that follow it. BoxHighlight asks the highlight
/// animation to write its text offset here, then reads it in the same frame.
/// </summary>
public class AnimationInterface
{
	[System.NonSerialized]
	public static Vector2 textPosition;
}
