// Stand-in for Appodeal's SDK: shows no ad; it answers from the ad types initialized with an app key and writes a line for each ad it stands in for.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Android
{
	public class AndroidAppodealClient : IAppodealAdsClient
	{
		int initialized;

		public void initialize(string appKey, int adTypes)
		{
			if (!string.IsNullOrEmpty(appKey))
			{
				initialized |= adTypes;
			}
		}

		public bool show(int adTypes)
		{
			if ((initialized & adTypes) != adTypes)
			{
				return false;
			}
			Console.WriteLine("[ad stand-in] ad shown: " + adTypes);
			return true;
		}
	}
}
