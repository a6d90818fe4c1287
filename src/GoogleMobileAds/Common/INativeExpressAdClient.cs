using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// Defines a native express ad client interface.
    public interface INativeExpressAdClient
    {
#pragma warning disable 0067
        /// Raised when an ad is loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        /// Raised when an ad request failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// Raised when the ad is about to be displayed.
        event EventHandler<EventArgs> OnAdOpening;
        
        /// Raised when the ad is about to be closed.
        event EventHandler<EventArgs> OnAdClosed;

        /// Raised when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        /// Creates an ad size with a specified AdPosition.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        /// Creates an ad size as a pixel offset from the top left corner of the screen.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        /// Loads a native express ad.
        void LoadAd(AdRequest request);

        /// Shows the ad.
        void ShowNativeExpressAdView();

        /// Hides the ad.
        void HideNativeExpressAdView();

        /// Destroys a NativeExpressAdView.
        void DestroyNativeExpressAdView();
    }
}
