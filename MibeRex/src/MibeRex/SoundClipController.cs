/*
 * Wraps one AudioSource that Init adds once, then OnActive and OnDeactive restart and stop it for
 * each reuse. Update uses the sound's play time to end a one-shot, and FadeoutBGM uses the same
 * loop to lower the volume.
 */
using UnityEngine;

namespace MibeRex
{
	/// <summary>
	/// Plays one pooled sound. BGM and looping sounds play until stopped; a one-shot returns to
	/// SoundManager's pool (and is deactivated) once its clip has run its length.
	/// </summary>
	public class SoundClipController : MonoBehaviour
	{
		private AudioSource m_audioSource;
		private AudioClip m_clip;
		private float m_playTime;
		private float m_fadeDuration;
		private float m_fadeTime;

		public SoundDataInfo SelfSoundDataInfo { get; private set; }
		public GameObject SelfGameObject { get; private set; }
		public string PlayingKeyName { get; set; }
		public bool IsBGM { get; private set; }

		public void Init(SoundDataInfo soundData, AudioClip clip, bool isBGM)
		{
			SelfSoundDataInfo = soundData;
			SelfGameObject = gameObject;
			IsBGM = isBGM;
			m_clip = clip;
			m_audioSource = gameObject.AddComponent<AudioSource>();
			m_audioSource.clip = clip;
			// A looping source never ends by time in Update, so it stays alive until FadeoutBGM or
			// Destroy.
			m_audioSource.loop = isBGM || soundData.IsLoop;
			m_audioSource.pitch = soundData.Pitch;
			ApplyMute();
		}

		public void SetPitch(float pitch)
		{
			m_audioSource.pitch = pitch;
		}

		public void OnActive()
		{
			gameObject.SetActive(true);
			m_playTime = 0f;
			m_fadeDuration = 0f;
			// Resets the volume, which a previous fade may have left at zero.
			m_audioSource.volume = SelfSoundDataInfo.Volume;
			ApplyMute();
			m_audioSource.Play();
		}

		public void OnDeactive()
		{
			m_audioSource.Stop();
			gameObject.SetActive(false);
		}

		public void Destroy()
		{
			SoundManager.instance.DestroySoundClip(this);
		}

		public void FadeoutBGM(float duration)
		{
			// A zero or negative duration would divide by zero in Update, so the sound ends at
			// once.
			if (duration <= 0f)
			{
				Destroy();
				return;
			}
			m_fadeDuration = duration;
			m_fadeTime = 0f;
		}

		public void SoundOn()
		{
			m_audioSource.mute = false;
		}

		public void SoundOff()
		{
			m_audioSource.mute = true;
		}

		private void ApplyMute()
		{
			m_audioSource.mute = IsBGM ? !SoundManager.instance.IsBGMOn : !SoundManager.instance.IsVFXOn;
		}

		private void Update()
		{
			// Unscaled time keeps fades and one-shot timing running when Time.timeScale is 0, for
			// example on pause.
			float deltaTime = Time.unscaledDeltaTime;
			if (m_fadeDuration > 0f)
			{
				m_fadeTime += deltaTime;
				// With Volume 0.8 and a 2 s fade, after 0.5 s the volume is 0.8 × 0.75 = 0.6.
				m_audioSource.volume = SelfSoundDataInfo.Volume * Mathf.Clamp01(1f - m_fadeTime / m_fadeDuration);
				if (m_fadeTime >= m_fadeDuration)
				{
					Destroy();
					return;
				}
			}

			if (m_audioSource.loop)
				return;

			m_playTime += deltaTime;
			float pitch = Mathf.Abs(m_audioSource.pitch);
			// Playback speeds up with pitch: a 3 s clip at pitch 1.5 ends after 2 s. A missing
			// clip or zero pitch ends the sound at once.
			if (m_clip == null || pitch <= 0f || m_playTime >= m_clip.length / pitch)
			{
				Destroy();
			}
		}
	}
}
