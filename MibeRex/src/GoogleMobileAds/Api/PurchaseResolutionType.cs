namespace GoogleMobileAds.Api
{
    /*
     * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
     * their own IAP solution.
     */
    public enum PurchaseResolutionType
    {
        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should
         * implement their own IAP solution.
         */
        Failure,

        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should
         * implement their own IAP solution.
         */
        Success,

        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should
         * implement their own IAP solution.
         */
        Cancelled,

        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should
         * implement their own IAP solution.
         */
        InvalidProduct
    }
}
