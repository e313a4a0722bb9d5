// Stand-in for the UnityEngine enums the game names (keys, platforms, languages, anchors, movie modes) and Handheld.
namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum TextAnchor { LowerCenter }

    public enum FullScreenMovieControlMode { Hidden }
    public enum FullScreenMovieScalingMode { Fill }

    // Stand-in for UnityEngine.Handheld: no movie player here; the call returns at once.
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }
    }
}
