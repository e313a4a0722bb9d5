namespace GoogleMobileAds.Api
{
    /**
     * The native ad types supported in the Google Mobile Ads SDK Unity plugin.
     */
    public enum NativeAdType
    {
        /**
         * Custom native template ad.
         */
        CustomTemplate
    }
}
