// Stand-in for UnityEngine.Mathf: float maths as the engine defines it.
namespace UnityEngine
{
    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
    }
}
