/*
 * Concrete controller for video ads that maps each AdNetwork to its video provider factory, then
 * registers and initializes the created provider.
 */
using UnityEngine;

namespace JALMENIA.Advertisement {
	internal class VideoAdController : FullScreenAdController {

		public  VideoAdController() : base(){
		
		}


		protected override void DefineProvider(AdNetwork network) {
			AdProvider provider = null;

            switch (network) {
                case AdNetwork.AdColony:
                    provider = AdColonyVideoProvider.Create();
                    break;

                case AdNetwork.Chartboost:
                    provider = ChartboostVideoProvider.Create();
                    break;

                case AdNetwork.UnityAds:
                    provider = UnityAdsVideoProvider.Create();
                    break;

                case AdNetwork.TestAd:
                    provider = EditorVideoProvider.Create();
                    break;

				case AdNetwork.Vungle:
					provider = VungleVideoProvider.Create();
                    break;
			}


			// A network with no case leaves provider null and is skipped, so the list can end up
			// shorter than the networks requested.
			if(provider != null) {
				_Providers.Add(provider);
				provider.Init();
			}

			Debug.Log(_Providers.Count + " Video Ad Nextworks registred");
		}
	}
}
