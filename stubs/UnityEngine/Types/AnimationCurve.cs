// Stand-in for UnityEngine.AnimationCurve: a tween's curve, which the game only copies from one tween to another.
namespace UnityEngine
{
    public class AnimationCurve { }
}
