// Stand-in for Appodeal's SDK: the client interface with the members the game calls.
namespace AppodealAds.Unity.Common
{
	public interface IAppodealAdsClient
	{
		void initialize(string appKey, int adTypes);

		bool show(int adTypes);
	}
}
