namespace GoogleMobileAds.Api
{
    /*
     * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
     * their own IAP solution.
     */
    public interface IInAppPurchaseResult
    {
        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        string ProductId
        {
            // Getter only. This matches ICustomInAppPurchase.ProductId, but the two interfaces are
            // unrelated types and cannot stand in for each other.
            get;
        }

        /** 
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should
         * implement their own IAP solution.
         */
        void FinishPurchase();
    }
}
