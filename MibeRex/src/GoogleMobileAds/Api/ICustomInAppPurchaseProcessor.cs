namespace GoogleMobileAds.Api
{
    /*
     * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
     * their own IAP solution.
     */
    public interface ICustomInAppPurchaseProcessor
    {
        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
