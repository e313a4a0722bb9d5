/*
 * Runs a fallback chain of ad providers for full-screen ads. InitWithProviders fills the list
 * through the subclass's DefineProvider and starts at the first entry. Load starts a request on
 * the current provider, guarded by a timeout timer. If that request fails or times out, the
 * controller tries the next provider; once the list is used up, it reports the last error and
 * rewinds to the first provider. Show plays only in the Loaded state, and when playback ends the
 * controller moves to the next provider and preloads it. Caller callbacks fire once, because each
 * event is reset after it fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JALMENIA.Common.Models;


namespace JALMENIA.Advertisement {
	public abstract class FullScreenAdController  {

		protected AdProvider _CurrentProvider;
		protected List<AdProvider> _Providers = new List<AdProvider>();

		public event Action<Result> OnAdFinished = delegate {};
		public event Action<Result> OnLoadComplete = delegate {};

		private LoadState _AdLoadState;

		private Common.Models.Timer _TimeoutTimer;

		protected FullScreenAdController() {

		}
		
		protected abstract void DefineProvider(AdNetwork network);

		public void InitWithProviders(List<AdNetwork> Networks) {
			if(!IsEditorTestingEnabled) {
				foreach (AdNetwork network in Networks) {
					DefineProvider(network);
				}
			} else {
				DefineProvider(AdNetwork.TestAd);
			}

			// Throws if DefineProvider added nothing, so at least one provider must be registered.
			_CurrentProvider = _Providers[0];
		}

		public void Load(Action<Result> callback) {
			Debug.Log("[FullScreenAdController] Load Current Ad State " + _AdLoadState);

			if(callback != null) {
				OnLoadComplete += callback;
			}

			// During InProgress the callback is only queued, and it fires when the running request
			// ends.
			switch(_AdLoadState) {
				case LoadState.Loaded:
					SendSuccessLoadResult();
					break;
				case LoadState.InProgress:
					//do nothing
					break;
				case LoadState.Undefined:
				case LoadState.Failed:
					StartVideoRequest();
					break;
			}
		}

		public void Show(Action<Result> callback) {
			if(callback != null) {
				OnAdFinished += callback;
			}

			Debug.Log("[FullScreenAdController] Show Current Ad State " + _AdLoadState);
			// If the state is not Loaded, nothing plays, but the callback stays subscribed and
			// fires after a later show finishes.
			if(_AdLoadState == LoadState.Loaded) {
				_CurrentProvider.AdFinished += HandleOnAdFinished;
				_CurrentProvider.Show();
			}
		}

		public LoadState AdLoadState {
			get {
				return _AdLoadState;
			}
		}

		protected bool IsEditorTestingEnabled {
			get {
				return SA_EditorTesting.IsInsideEditor && M_Settings.Instance.IsEditorTestingEnabled;
			}
		}

	   
		private void StartVideoRequest() {
			_AdLoadState = LoadState.InProgress;

			_TimeoutTimer = Common.Models.Timer.Create(_CurrentProvider.Network + " Timeout Timer");
			_TimeoutTimer.TimerFinished+= HandleTimeOut;
			_TimeoutTimer.StatTimer(M_Settings.Instance.VideoLoadTimeOut);
			
			_CurrentProvider.AdLoaded += HandleOnLoadComplete;
			_CurrentProvider.Load();
		}
		
		private void SendSuccessLoadResult() {
			Result result =  new Result(_CurrentProvider.Network);

			OnLoadComplete(result);
			// Resetting here makes callbacks one-shot, so a later Load must pass its callback
			// again.
			OnLoadComplete = delegate {};
		}
		
		private void SendFailResult(Error error) {
			Result result =  new Result(_CurrentProvider.Network, error);

			OnLoadComplete(result);
			OnLoadComplete = delegate {};
		}


		private void Unsubscribe() {
			Debug.Log("[FullScreenAdController] Unsubscribe ");

			if(_TimeoutTimer != null) {
				_TimeoutTimer.TimerFinished -= HandleTimeOut;
				_TimeoutTimer.Disable();
				_TimeoutTimer = null;
			}

			_CurrentProvider.AdLoaded -= HandleOnLoadComplete;
		}

		private void HandleTimeOut() {
			Debug.Log("[FullScreenAdController] HandleTimeOut ");

			// Detaches the provider's load handler first, so a late provider result is not handled
			// after the timeout.
			Unsubscribe();

			_AdLoadState = LoadState.Failed;


			Error err = new Error(504, "Timeout error");
			
			Common.Models.Result result =  new Common.Models.Result(err);
			
			// Routed through the normal completion path, so a timeout falls back to the next
			// provider like any other load failure.
			HandleOnLoadComplete(result);
		}



		
		private void HandleOnLoadComplete(Common.Models.Result result) {
			Debug.Log("[FullScreenAdController] HandleOnLoadComplete " + result.IsSucceeded);

			Unsubscribe();

			if(result.IsSucceeded) {
				_AdLoadState = LoadState.Loaded;

				SendSuccessLoadResult();
			} else {
				// Example: with three providers, a failure on the second gives Index 2 and the
				// third is tried; if the third fails, Index 3 equals Count and the error is
				// reported.
				int Index =  _Providers.IndexOf(_CurrentProvider);
				Index++;
				if(_Providers.Count > Index) {
					_CurrentProvider = _Providers[Index];
					StartVideoRequest();

				} else {
					_AdLoadState = LoadState.Failed;

					SendFailResult(result.Error);

					//resseting back to the first avaible provider
					_CurrentProvider = _Providers[0];
				}
			}
		}

		private void HandleOnAdFinished(Result result) {
			_AdLoadState = LoadState.Undefined;
			_CurrentProvider.AdFinished -= HandleOnAdFinished;

			OnAdFinished(result);
			OnAdFinished = delegate {};

			// Playback rotates providers: with two registered, finishing on the second goes back
			// to the first.
			int Index =  _Providers.IndexOf(_CurrentProvider);
			Index++;
			if(_Providers.Count > Index) {
				_CurrentProvider = _Providers[Index];
			} else {
				_CurrentProvider = _Providers[0];
			}

			//Preloading next Video, need to call it after provider index switch
			Load(null);
		}
	}
}
