/*
 * Plays one configured sound when the object receives OnPress(true) and another when it receives
 * OnPress(false).
 */
using UnityEngine;
using MibeRex;

public class PlaySoundButton : MonoBehaviour
{
    public string buttonPressSoundName;
    public string buttonReleaseSoundName;

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            SoundManager.instance.PlaySoundClip(buttonPressSoundName, string.Empty);
        }
        else
        {
            SoundManager.instance.PlaySoundClip(buttonReleaseSoundName, string.Empty);
        }
    }
}
