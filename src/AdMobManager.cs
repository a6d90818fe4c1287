using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// 広告マネージャ
/// </summary>
public class AdMobManager : SingletonMonoBehaviour<AdMobManager>
{
	// バナーの広告ユニットID
	[SerializeField]
	protected string _bannerUnitId = "YOUR_BANNER_AD_UNIT_ID";

	protected BannerView _bannerView = null;

	/// <summary>
	/// バナーの表示切り替え（初回は画面下に標準サイズで作って読み込む）
	/// </summary>
	public void ShowBanner( bool show )
	{
		if( _bannerView == null )
		{
			_bannerView = new BannerView( _bannerUnitId, AdSize.Banner, AdPosition.Bottom );
			_bannerView.LoadAd( new AdRequest.Builder().Build() );
		}
		if( show )
		{
			_bannerView.Show();
		}
		else
		{
			_bannerView.Hide();
		}
	}
}
