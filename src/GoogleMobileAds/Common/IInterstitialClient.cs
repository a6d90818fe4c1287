using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// Defines an interstitial ad client interface.
    public interface IInterstitialClient
    {
#pragma warning disable 0067
        // Raised when an ad is loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad request failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad is about to be displayed.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the ad is about to be closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        /// Creates an interstitial ad.
        void CreateInterstitialAd(string adUnitId);

        /// Loads an interstitial ad.
        void LoadAd(AdRequest request);

        /// Checks to see that the ad has loaded.
        bool IsLoaded();

        /// Presents an interstitial ad on the screen.
        void ShowInterstitial();

        /// Destroys an InterstitialAd.
        void DestroyInterstitial();
    }
}
