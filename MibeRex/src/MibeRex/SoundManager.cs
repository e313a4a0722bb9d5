/*
 * Plays sounds by name. It loads sound metadata from a JSON text asset and every AudioClip under a
 * Resources folder into dictionaries, then plays clips through pooled SoundClipController objects.
 * Play requests made before loading finishes are queued and replayed from Update. Playing
 * controllers are grouped by a key so callers can cap or stop them, and DestroySoundClip returns a
 * controller to a pool kept per sound name. The BGM and effect toggles act on the controllers
 * currently playing and save the choice to PlayerPrefsData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MibeRex
{
	public class SoundManager : XCSingletonSeamless<SoundManager>
	{
		/// <summary>
		/// Queued play request. soundMax and pitch are not kept, so the replay uses their defaults.
		/// </summary>
		public struct CachedSoundInfo
		{
			public string soundName;
			public string keyName;
			public bool isBGM;

			public CachedSoundInfo(string name, string key, bool bgm)
			{
				soundName = name;
				keyName = key;
				isBGM = bgm;
			}
		}

		public delegate void DownloadComplete();

		private List<CachedSoundInfo> m_cachedSoundInfoes = new List<CachedSoundInfo>();

		private bool m_isDownloadFinished = false;
		private WWW www;
		private DownloadComplete m_downloadCompleteDelegate;

		/// <summary>
		/// Passed as the completion callback to the load that Start triggers.
		/// </summary>
		public static DownloadComplete s_defaultDownloadCompleteDel = null;

		/// <summary>
		/// Pools are keyed by sound name, while m_playingSoundClips is keyed by key name, which
		/// falls back to the sound name.
		/// </summary>
		private Dictionary<string, Queue<SoundClipController>> m_soundObjectPool = new Dictionary<string, Queue<SoundClipController>>();
		private Dictionary<string, AudioClip> m_audioClips = new Dictionary<string, AudioClip>();
		private Dictionary<string, SoundDataInfo> m_soundDatas = new Dictionary<string, SoundDataInfo>();
		private Dictionary<string, List<SoundClipController>> m_playingSoundClips = new Dictionary<string, List<SoundClipController>>();

		public bool IsBGMOn;
		public bool IsVFXOn;

		public float downloadingProgress
		{
			get
			{
				if (www == null)
				{
					return 1.0f;
				}

				return www.progress;
			}
		}

		void Start()
		{
			IsVFXOn = PlayerPrefsData.IsVFXOn;
			IsBGMOn = PlayerPrefsData.IsBGMOn;

			DownloadSoundAssets(s_defaultDownloadCompleteDel);
		}

		/// <summary>
		/// Replays queued requests once loading is done. PlaySoundClip no longer queues at that
		/// point, so the list does not grow during the loop.
		/// </summary>
		private void Update()
		{
			if (m_isDownloadFinished == false)
				return;

			for (int i = 0; i < m_cachedSoundInfoes.Count; ++i)
			{
				PlaySoundClip(m_cachedSoundInfoes[i].soundName, m_cachedSoundInfoes[i].keyName, m_cachedSoundInfoes[i].isBGM);
			}
			m_cachedSoundInfoes.Clear();
		}

		public void DownloadSoundAssets(DownloadComplete del = null)
		{
			m_downloadCompleteDelegate = del;
			OnLoadAllSoundAssets();
		}

		/// <summary>
		/// Loads synchronously from Resources. Dictionary.Add throws on a duplicate sound name or
		/// clip name, which leaves m_isDownloadFinished false.
		/// </summary>
		void OnLoadAllSoundAssets()
		{
			m_isDownloadFinished = false;
			m_soundDatas.Clear();

			var loadedtxt = Resources.Load<TextAsset>("MibeRex/Sounds/SoundDataInfo");
			SoundDataInfoPackage soundDataInfoPackage = new SoundDataInfoPackage(JsonManager.ReadJsonString(loadedtxt.text));
			for (int i = 0; i < soundDataInfoPackage.SoundDataInfoes.Count; ++i)
			{
				m_soundDatas.Add(soundDataInfoPackage.SoundDataInfoes[i].SoundName, soundDataInfoPackage.SoundDataInfoes[i]);
			}

			m_audioClips.Clear();
			AudioClip[] objects = Resources.LoadAll<AudioClip>("MibeRex/Sounds/");
			for (int i = 0; i < objects.Length; ++i)
			{
				m_audioClips.Add(objects[i].name, objects[i]);
			}

			m_isDownloadFinished = true;

			// The callback runs once and is then cleared.
			if (m_downloadCompleteDelegate != null)
			{
				m_downloadCompleteDelegate();
				m_downloadCompleteDelegate = null;
			}
		}

		/// <summary>
		/// Coroutine variant that fetches the metadata text and a "soundassets" asset bundle from
		/// SoundDataInfo.soundDataUrl plus "/uploads/". If the text request fails, it logs and
		/// stops with m_isDownloadFinished still false, so play requests keep being queued.
		/// </summary>
		IEnumerator OnDownloadSoundAssets()
		{
			m_isDownloadFinished = false;
			m_soundDatas.Clear();
			string txtPath = SoundDataInfo.soundDataUrl + "/uploads/";
			WWW txtWWW = new WWW(txtPath + "SoundDataInfo.txt");
			yield return txtWWW;

			if (string.IsNullOrEmpty(txtWWW.error) == false)
			{
				Debug.Log("Sound Data is broken. : " + txtPath + " error : " + txtWWW.error);
				yield break;
			}

			SoundDataInfoPackage soundDataInfoPackage = new SoundDataInfoPackage(JsonManager.ReadJsonString(txtWWW.text));
			for (int i = 0; i < soundDataInfoPackage.SoundDataInfoes.Count; ++i)
			{
				m_soundDatas.Add(soundDataInfoPackage.SoundDataInfoes[i].SoundName, soundDataInfoPackage.SoundDataInfoes[i]);
			}
			txtWWW.Dispose();

			m_audioClips.Clear();
			// With version 1, Unity reuses a cached bundle of that version instead of downloading
			// it again.
			www = WWW.LoadFromCacheOrDownload(txtPath + "soundassets", 1);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				UnityEngine.Object[] objects = www.assetBundle.LoadAllAssets(typeof(AudioClip));

				for (var i = 0; i < objects.Length; ++i)
				{
					m_audioClips.Add(objects[i].name, objects[i] as AudioClip);
				}
			}
			// Unload(false) releases the bundle but keeps the clips already loaded from it.
			www.assetBundle.Unload(false);
			www.Dispose();
			www = null;

			m_isDownloadFinished = true;

			if (m_downloadCompleteDelegate != null)
			{
				m_downloadCompleteDelegate();
				m_downloadCompleteDelegate = null;
			}
		}

		/// <summary>
		/// soundMax 0 means no cap. Example: with soundMax 2 and two controllers already under the
		/// key, the call returns null. The cap applies only when metadata exists for soundName.
		/// </summary>
		public SoundClipController PlaySoundClip(string soundName, string keyName = "", bool isBGM = false, int soundMax = 0, float pitch = 1.0f)
		{
			if (string.IsNullOrEmpty(soundName))
			{
				return null;
			}

			if (m_isDownloadFinished == false)
			{
				m_cachedSoundInfoes.Add(new CachedSoundInfo(soundName, keyName, isBGM));
				return null;
			}

			keyName = string.IsNullOrEmpty(keyName) ? soundName : keyName;

			List<SoundClipController> playingSoundClips;
			if (m_playingSoundClips.TryGetValue(keyName, out playingSoundClips) == false)
			{
				playingSoundClips = new List<SoundClipController>();
				m_playingSoundClips.Add(keyName, playingSoundClips);
			}

			SoundDataInfo soundData = null;
			if (m_soundDatas.TryGetValue(soundName, out soundData))
			{
				// 플레이 카운팅 체크
				if (playingSoundClips.Count >= soundMax && soundMax != 0)
					return null;
			}

			// 오브젝트 풀링 체크
			Queue<SoundClipController> soundObjectPool = null;
			if (m_soundObjectPool.TryGetValue(soundName, out soundObjectPool) == false)
			{
				soundObjectPool = new Queue<SoundClipController>();
				m_soundObjectPool.Add(soundName, soundObjectPool);
			}

			SoundClipController newSoundClip = null;
			// Reuses a pooled controller for this sound name when one is available; otherwise it
			// creates one.
			if (soundObjectPool.Count > 0)
			{
				newSoundClip = soundObjectPool.Dequeue();
			}
			if (newSoundClip == null)
			{
				newSoundClip = CreateSoundClip(soundName, isBGM);
				if (newSoundClip == null)
				{
					return null;
				}
			}

			// A pitch of 1.0 means the metadata pitch is used, and any other value overrides it.
			// Pitch is set only when metadata exists.
			if( soundData != null ) {
				if(pitch == 1.0f) {
					newSoundClip.SetPitch(soundData.Pitch);
				}
				else {
					newSoundClip.SetPitch(pitch);
				}
			}

			newSoundClip.PlayingKeyName = keyName;
			newSoundClip.OnActive();

			playingSoundClips.Add(newSoundClip);

			return newSoundClip;
		}

		/// <summary>
		/// Looks up by key name, which equals the sound name when the sound was played without a
		/// key.
		/// </summary>
		public void StopSoundClip(string soundName)
		{
			List<SoundClipController> playingSoundClips;
			if (m_playingSoundClips.TryGetValue(soundName, out playingSoundClips) == true)
			{
				for (int i = 0; i < playingSoundClips.Count; ++i)
				{
					if (playingSoundClips[i] != null)
						playingSoundClips[i].Destroy();
				}
			}
		}

		public void StopPlayingBGM()
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingList = playingClip.Value;
				if (playingList == null)
					continue;

				for (int i = 0; i < playingList.Count; ++i)
				{
					if (playingList[i].IsBGM == true)
					{
						playingList[i].Destroy();
					}
				}
			}
		}

		public void FadeoutBGM( float duration )
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingList = playingClip.Value;
				if (playingList == null)
					continue;

				for (int i = 0; i < playingList.Count; ++i)
				{
					if (playingList[i].IsBGM == true)
					{
						playingList[i].FadeoutBGM(duration);
					}
				}
			}
		}

		/// <summary>
		/// Clips missing from the dictionary are loaded from Resources and cached, including a null
		/// result, so a missing clip is not reloaded. Sounds without metadata get a default
		/// SoundDataInfo.
		/// </summary>
		SoundClipController CreateSoundClip(string soundName, bool isBGM)
		{
			AudioClip clip = null;
			if (m_audioClips.TryGetValue(soundName, out clip) == false)
			{
				clip = Resources.Load<AudioClip>("MibeRex/Sounds/" + soundName);
				m_audioClips.Add(soundName, clip);
			}

			if (clip == null)
			{
				return null;
			}

			GameObject soundObject = new GameObject(soundName);
			SoundClipController soundClip = soundObject.AddComponent<SoundClipController>();
			SoundDataInfo soundData = null;
			if (m_soundDatas.TryGetValue(soundName, out soundData) == false)
			{
				soundData = new SoundDataInfo(soundName, false, 1.0f, 1.0f, 0);
			}
			soundClip.Init(soundData, clip, isBGM);

			return soundClip;
		}

		/// <summary>
		/// The controller goes back to a pool only if a pool exists for its sound name;
		/// PlaySoundClip creates that pool on the first play.
		/// </summary>
		public void DestroySoundClip(SoundClipController soundClip)
		{
			List<SoundClipController> playingSoundClips = null;
			if (m_playingSoundClips.TryGetValue(soundClip.PlayingKeyName, out playingSoundClips))
			{
				playingSoundClips.Remove(soundClip);
			}

			soundClip.OnDeactive();
			Queue<SoundClipController> soundObjectPool = null;
			if (m_soundObjectPool.TryGetValue(soundClip.SelfSoundDataInfo.SoundName, out soundObjectPool))
			{
				soundObjectPool.Enqueue(soundClip);
			}
		}

		/// <summary>
		/// After a scene load, drops controllers that Unity reports as destroyed from the playing
		/// lists, then destroys every pooled object, which empties the pools.
		/// </summary>
		public void OnLevelWasLoaded()
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingSoundClips = playingClip.Value;
				if (playingSoundClips == null)
					continue;

				playingSoundClips.RemoveAll(delegate (SoundClipController x)
				{
					return (x == null);
				}
				);
			}

			foreach (var soundObjPool in m_soundObjectPool)
			{
				Queue<SoundClipController> soundObject = soundObjPool.Value;
				if (soundObject == null)
					continue;

				while (soundObject.Count > 0)
				{
					var goToDestroy = soundObject.Dequeue();
					if (goToDestroy == null)
						continue;

					Destroy(goToDestroy.SelfGameObject);
				}
			}
		}

		/// <summary>
		/// Affects only controllers flagged as BGM and saves the setting.
		/// </summary>
		public void OnBGM()
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingList = playingClip.Value;
				if (playingList == null)
					continue;

				for (int i = 0; i < playingList.Count; ++i)
				{
					if (playingList[i].IsBGM == true)
					{
						playingList[i].SoundOn();
					}
				}
			}

			IsBGMOn = true;
			PlayerPrefsData.IsBGMOn = true;
		}

		public void OffBGM()
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingList = playingClip.Value;
				if (playingList == null)
					continue;

				for (int i = 0; i < playingList.Count; ++i)
				{
					if (playingList[i].IsBGM == true)
					{
						playingList[i].SoundOff();
					}
				}
			}

			IsBGMOn = false;
			PlayerPrefsData.IsBGMOn = false;
		}

		/// <summary>
		/// Affects only non-BGM controllers and saves the setting.
		/// </summary>
		public void OnVFX()
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingList = playingClip.Value;
				if (playingList == null)
					continue;

				for (int i = 0; i < playingList.Count; ++i)
				{
					if (playingList[i].IsBGM == false)
					{
						playingList[i].SoundOn();
					}
				}
			}

			IsVFXOn = true;
			PlayerPrefsData.IsVFXOn = true;
		}

		public void OffVFX()
		{
			foreach (var playingClip in m_playingSoundClips)
			{
				List<SoundClipController> playingList = playingClip.Value;
				if (playingList == null)
					continue;

				for (int i = 0; i < playingList.Count; ++i)
				{
					if (playingList[i].IsBGM == false)
					{
						playingList[i].SoundOff();
					}
				}
			}

			IsVFXOn = false;
			PlayerPrefsData.IsVFXOn = false;
		}
	}
}
