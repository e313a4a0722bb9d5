using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Banner contract: one view is created with a unit id, size and screen anchor, then loaded,
    /// shown, hidden or destroyed through the calls below.
    /// </summary>
    internal interface IBannerClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Failure is the only event with its own argument type; the other four banner events pass
        /// plain EventArgs.
        /// </summary>
        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Position is one of the fixed AdPosition anchors; this contract has no overload for
        /// custom coordinates.
        /// </summary>
        void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize,
                              GoogleMobileAds.Api.AdPosition position);

        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }

    /// <summary>
    /// The loader reports only two outcomes, a failure or a loaded custom native template ad. It
    /// has no open, close or leave events.
    /// </summary>
    internal interface IAdLoaderClient
    {
        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }

    internal interface ICustomNativeTemplateClient
    {
        /*
         * Returns template ID of this native custom template ad.
         */
        string GetTemplateId();

        /**
         * Gets the placement assets for this native custom template ad
         * which are images as byte arrays.
         * @param key of image to return.
         * @return Image referenced by key as a byte[].
         */
        byte[] GetImageByteArray(string key);

        /**
         * Gets the placement assets for this native custom template ad which are strings.
         * @param key of string to return.
         * @return string referenced by key.
         */
        string GetText(string key);

        /**
         * Returns a list of the available asset names for this native custom template ad. This only
         * includes currently supported keys requesed with the ad.
         * @return List of available asset names.
         */
        List<string> GetAvailableAssetNames();

        /**
         * Performs a click on the placement asset named by assetName.
         * @key Asset name of placement asset click.
         */
        void PerformClick(string assetName);

        /**
         * Records an impression to the underlying Google Mobile Ads SDK.
         */
        void RecordImpression();
    }

    /// <summary>
    /// Declares the same five events as IBannerClient. Only the view methods have their own names,
    /// so these calls are never confused with the banner ones.
    /// </summary>
    internal interface INativeExpressAdClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateNativeExpressAdView(string adUnitId, GoogleMobileAds.Api.AdSize adSize,
                                       GoogleMobileAds.Api.AdPosition position);

        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        void ShowNativeExpressAdView();

        void HideNativeExpressAdView();

        void DestroyNativeExpressAdView();
    }
}
