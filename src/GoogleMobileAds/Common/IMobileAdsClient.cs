namespace GoogleMobileAds.Common
{
    /// Defines a Google GADMobileAds client interface.
    public interface IMobileAdsClient
    {
        /// Initializes the client with a Google AdMob app Id
        void Initialize(string appId);
    }
}
