namespace GoogleMobileAds.Api
{
    /*
     * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement their
     * own IAP solution.
     */
    public interface ICustomInAppPurchase
    {
        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        string ProductId
        {
            // Getter only, so callers cannot reassign the product id through this interface.
            get;
        }

        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
