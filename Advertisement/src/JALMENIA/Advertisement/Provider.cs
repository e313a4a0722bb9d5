using System;
using UnityEngine;
using JALMENIA.Common.Models;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// Base of the network providers: raises the load and show results for the network it names.
	/// </summary>
	public abstract class Provider : MonoBehaviour {

		public event Action<Result> AdFinished = delegate {};
		public event Action<Result> AdLoaded = delegate {};

		public abstract AdNetwork Network { get; }

		// Kept across scene loads, as the AdsManager that made them is.
		protected virtual void Awake() {
			DontDestroyOnLoad(gameObject);
		}

		protected void DispatchLoadSuccess() {
			AdLoaded(new Result(Network));
		}

		protected void DispatchLoadFailed(int code, string message) {
			AdLoaded(new Result(Network, new Error(code, message)));
		}

		protected void DispatchShowSuccess() {
			AdFinished(new Result(Network));
		}

		protected void DispatchShowFailed(int code, string message) {
			AdFinished(new Result(Network, new Error(code, message)));
		}

		/// <summary>
		/// Runs a dispatch on a later frame, so a result never arrives inside the call that asked.
		/// </summary>
		protected void DispatchLater(Action dispatch) {
			Timer timer = Timer.Create(Network + " Dispatch Timer");
			timer.TimerFinished += dispatch;
			timer.StatTimer(0f);
		}
	}
}
