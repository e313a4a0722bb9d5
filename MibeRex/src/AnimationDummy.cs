using UnityEngine;

/// <summary>
/// Attach to animated objects so animation events always reach an empty handler.
/// </summary>
public class AnimationDummy : MonoBehaviour
{
    public AnimationDummy()
    {
    }

    /* Functions, which get called when an event is fired in the animation */
    public void Dummy()
    {

    }
}
