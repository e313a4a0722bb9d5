using UnityEngine;
using System;
using System.Collections.Generic;


namespace JALMENIA.Advertisement {
	/// <summary>
	/// Readiness is polled every physics step until the zone reports a video; the ready flag keeps
	/// that poll from firing success again.
	/// </summary>
	public class AdColonyVideoProvider : Provider, AdProvider {

		private bool _IsAdReady;
		private string _ZoneId;
		private List<RuntimePlatform> _AvaliablePlatfroms;

		public AdColonyVideoProvider() {
			_ZoneId = string.Empty;
			_AvaliablePlatfroms = new List<RuntimePlatform> {
				RuntimePlatform.Android,
				RuntimePlatform.IPhonePlayer
			};
		}
		
		public static AdColonyVideoProvider Create() {
			GameObject go = new GameObject("AdColony Video Provider");
			return go.AddComponent<AdColonyVideoProvider>();
		} 

		public void Init() {
			Debug.Log("[AdColonyVideoProvider] Init()");

			// On platforms other than Android and iOS, the app and zone ids stay empty.
			string appId = string.Empty;
			switch(Application.platform) {
				case RuntimePlatform.Android:
					appId = M_Settings.Instance.AdColony_Android_ID;
					_ZoneId = M_Settings.Instance.AdColonyZone_Android;
					break;
					
				case RuntimePlatform.IPhonePlayer:
					appId = M_Settings.Instance.AdColony_IOS_ID;
					_ZoneId = M_Settings.Instance.AdColonyZone_IOS;
					break;
			}
			
			AdColony.Configure(M_Settings.Instance.AppVersion, appId, new string[] { _ZoneId });
			
			//Add a delegate as an event listener that gets invoked when an ad becomes available/unavailable
			AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;
			
			//Add a delegate as an event listener that gets invoked when video starts playing
			AdColony.OnVideoStarted += OnAdColonyVideoStarted;
			
			//Add a delegate as an event listener that gets invoked when video finishes playing
			AdColony.OnVideoFinished += OnAdColonyVideoFinished;

			//Add a delegate as an event listener that gets invoked when V4VC awards are given
			AdColony.OnV4VCResult += OnV4VCResult;
		}
		
		public void SetAppId(string appId) {
		}
		
		public void SetZoneId(string zoneId) {
		}

		/// <summary>
		/// Polling starts when the component exists, not only after Load, so success can be
		/// dispatched without a pending request.
		/// </summary>
		private void FixedUpdate() {
			if(!_IsAdReady) {
				CheckVideoState();
			}
		}

		private void CheckVideoState() {

			if(AdColony.IsVideoAvailable(_ZoneId)) {
				Debug.Log("[AdColonyVideoProvider] IsVideoAvailable " + AdColony.IsVideoAvailable(_ZoneId));

				// Set before dispatching so polling stops and reports once.
				_IsAdReady = true;
				DispatchLoadSuccess();
			}
		}

		/// <summary>
		/// With no video yet nothing is sent now; polling or the controller's timeout settles the
		/// request.
		/// </summary>
		public void Load() {
			Debug.Log ("[AdColonyVideoProvider] LoadVideo()");

			CheckVideoState();
		}
		
		public void Show() {
			Debug.Log("[AdColonyVideoProvider] ShowVideo()");

			AdColony.ShowV4VC(false, _ZoneId);

			// Cleared so FixedUpdate resumes polling for the next video.
			_IsAdReady = false;
		}
		
		
		/// <summary>
		/// Delegate function to inform Unity App of zone availability changes.
		/// </summary>
		public void OnAdAvailabilityChange(bool availability, string zoneId) {
			if(availability && _ZoneId == zoneId) {

				Debug.Log("Zone is ready + " + AdColony.IsVideoAvailable(zoneId));

			} else {
				Debug.Log("Zone is not ready. Please config console");
			}
		}
		public void OnAdColonyVideoStarted() {
			Debug.Log ("AdColonyProvider OnAdColonyVideoStarted()");
		}
		
		public void OnAdColonyVideoFinished(bool ad_shown) {
			Debug.Log ("AdColonyProvider OnAdColonyVideoFinished()+ shown " + ad_shown);
		}
		
		/// <summary>
		/// Delegate function to inform Unity App of v4vc event result.
		/// </summary>
		public void OnV4VCResult(bool success, string name, int amount) {

			Debug.Log ("AdColonyProvider OnV4VCResult()+ success " + success + " + name " + name + " + amount " + amount);

			// The show outcome comes from the reward result, not from the video-finished event.
			if(success) {
				DispatchShowSuccess();
			} else {
				DispatchShowFailed(0, "Internal Error");
			}



		}
		
		public void OnAdColonyVideoFinishedWithInfo(AdColonyAd ad_shown) {
			Debug.Log ("AdColonyProvider OnAdColonyVideoFinishedWithInfo()  + shown " + ad_shown.shown);


			OnAdColonyVideoFinished(ad_shown.shown);
		}
	
		public bool IsAdReady { 
			get {  
				return _IsAdReady;
			}
		}
		
		public override AdNetwork Network {
			get  {
				return AdNetwork.AdColony;
			}
		}
		
		public List<RuntimePlatform> AvaliablePlatfroms {
			get {  
				return _AvaliablePlatfroms;
			}
		}
		
		/// <summary>
		/// Forward to the inherited events.
		/// </summary>
		event Action<Result> AdProvider.AdFinished {
			add {
				AdFinished += value;
			}
			
			remove {
				AdFinished -= value;
			}
		}
		
		
		event Action<Result>  AdProvider.AdLoaded {
			add {
				AdLoaded += value;
			}
			
			remove {
				AdLoaded -= value;
			}
		}

	}


}
