using System;
using System.Collections;
using UnityEngine;

namespace JALMENIA.Common.Models {
	/// <summary>
	/// One-shot timer on its own object; it destroys itself after firing or when disabled.
	/// </summary>
	public class Timer : MonoBehaviour {

		public event Action TimerFinished = delegate {};

		private bool _IsDisabled = false;

		public static Timer Create(string name) {
			GameObject go = new GameObject(name);
			// A pending load's timeout must outlive a scene load, or the load never settles.
			DontDestroyOnLoad(go);
			return go.AddComponent<Timer>();
		}

		public void StatTimer(float seconds) {
			StartCoroutine(Run(seconds));
		}

		public void Disable() {
			_IsDisabled = true;
			Destroy(gameObject);
		}

		private IEnumerator Run(float seconds) {
			yield return new WaitForSeconds(seconds);

			if(!_IsDisabled) {
				TimerFinished();
				Disable();
			}
		}
	}
}
