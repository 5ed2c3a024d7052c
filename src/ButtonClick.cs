/*
 * Plays the buttonClick sound when onClick is called; the constructor and Main do nothing.
 */
using UnityEngine;

[System.Serializable]
public class ButtonClick : MonoBehaviour
{
    public ButtonClick()
    {
    }

    public virtual void onClick()
    {
        SoundEffects.playSound("buttonClick");
    }

    public virtual void Main()
    {
    }
}
