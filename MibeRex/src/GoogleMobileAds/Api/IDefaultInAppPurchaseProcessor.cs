using System;

namespace GoogleMobileAds.Api
{
    /*
     * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
     * their own IAP solution.
     */
    public interface IDefaultInAppPurchaseProcessor
    {
        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        bool IsValidPurchase(string sku);

        /*
         * @deprecated Support for in-app purchase will be removed in 3.7.0. Developers should implement
                       their own IAP solution.
         */
        String AndroidPublicKey
        {
            // Getter only. String here is the same type as the string keyword used by the other
            // members.
            get;
        }
    }
}
