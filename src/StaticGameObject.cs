/*
 * Declares an empty MonoBehaviour, so attaching it adds no behaviour of its own.
 */
using UnityEngine;

public class StaticGameObject : MonoBehaviour {
}
