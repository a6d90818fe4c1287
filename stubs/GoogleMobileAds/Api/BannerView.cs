// Stands in for the ad SDK's banner view: no ad service is reached; it writes to the console when
// it loads, shows and hides, for which unit.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string _adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => Debug.Log("Banner loaded: " + _adUnitId);

        public void Show() => Debug.Log("Banner shown: " + _adUnitId);

        public void Hide() => Debug.Log("Banner hidden: " + _adUnitId);
    }
}
