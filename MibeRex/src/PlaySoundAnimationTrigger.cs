/*
 * Forwards playback requests that arrive as a string or float parameter on this component to
 * SoundManager.
 */
using UnityEngine;
using MibeRex;

public class PlaySoundAnimationTrigger : MonoBehaviour
{
    public void PlaySound(string soundName)
    {
        // Accepts "name" or "name;number". The number is parsed as a float and passed as the last
        // PlaySoundClip argument; input with more separators plays nothing.
        string[] temp = soundName.Split(';');

        if (temp.Length == 1)
            SoundManager.instance.PlaySoundClip(soundName, string.Empty);
        else if (temp.Length == 2)
            SoundManager.instance.PlaySoundClip(temp[0], string.Empty, false, 0, System.Convert.ToSingle(temp[1]));
    }

    public void StopSound(string soundName)
    {
        SoundManager.instance.StopSoundClip(soundName);
    }

    public void PlayBGM(string bgmName)
    {
        SoundManager.instance.StopPlayingBGM();
        SoundManager.instance.PlaySoundClip(bgmName, string.Empty, true);
    }

    public void FadeoutBGM(float duration)
    {
        SoundManager.instance.FadeoutBGM(duration);
    }
}
