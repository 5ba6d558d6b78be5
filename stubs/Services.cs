// Stand-ins for the ad and analytics services (not the services themselves): each call logs what
// the service would show or receive.
using UnityEngine;

namespace Common.Managers
{
	public class AdManager
	{
		public static AdManager SharedManager { get; } = new AdManager();

		public void hideBanner()
		{
			Debug.Log("[ad] banner hidden");
		}

		public void showInterstitial()
		{
			Debug.Log("[ad] interstitial shown");
		}
	}

	public class AnalyticsManager
	{
		public static AnalyticsManager SharedManager { get; } = new AnalyticsManager();

		public void didBuyModificationEvent(string tab, string ability, int price)
		{
			Debug.Log("[analytics] buy modification " + tab + "/" + ability + " for " + price);
		}

		public void didBuyUserModificationEvent(string tab, string ability, int price)
		{
			Debug.Log("[analytics] buy user modification " + tab + "/" + ability + " for " + price);
		}

		public void didEndLevelEvent()
		{
			Debug.Log("[analytics] level ended");
		}
	}
}
