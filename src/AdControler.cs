using AppodealAds.Unity;
using AppodealAds.Unity.Common;
using UnityEngine;

/// <summary>
/// Shows the level's ads through the Appodeal client: a full-screen ad on a reload, and a rewarded video whose
/// reward is to play the level on without another ad.
/// </summary>
public class AdControler : MonoBehaviour
{
	public const int INTERSTITIAL = 1;
	public const int REWARDED_VIDEO = 2;

	public string _AppKey;

	IAppodealAdsClient _Client;

	void Awake()
	{
		_Client = AppodealAdsClientFactory.GetAppodealAdsClient();
		_Client.initialize(_AppKey, INTERSTITIAL | REWARDED_VIDEO);
	}

	public void Call_FullScreenBanner()
	{
		_Client.show(INTERSTITIAL);
	}

	public bool Call_RewardedVideo()
	{
		var shown = _Client.show(REWARDED_VIDEO);

		if (shown)
		{
			LevelManager.ReloadLVLnoAD();
		}

		return shown;
	}
}
