/// <summary>
/// Playback settings of one sound. SoundMax limits how many may play at once under one key
/// (0: no limit).
/// </summary>
public class SoundDataInfo
{
    // The server root that the asset-bundle download path reads SoundDataInfo.txt from.
    public static string soundDataUrl = string.Empty;

    public SoundDataInfo(string soundName, bool isLoop, float volume, float pitch, int soundMax)
    {
        SoundName = soundName;
        IsLoop = isLoop;
        Volume = volume;
        Pitch = pitch;
        SoundMax = soundMax;
    }

    public string SoundName { get; private set; }
    public bool IsLoop { get; private set; }
    public float Volume { get; private set; }
    public float Pitch { get; private set; }
    public int SoundMax { get; private set; }
}
