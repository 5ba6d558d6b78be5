using System;
using HackmeGameUtils;
using UnityEngine;

namespace Screens.Shop.Managers
{
	public class ShopManager : MonoBehaviour
	{
		public static void ShowShop(MonoBehaviour creator)
		{
			Utils.showScene(creator, "Shop");
		}
	}

	public class ShopUIManager : MonoBehaviour
	{
		/// <summary>Until then no bitcoin video is offered.</summary>
		public static DateTime lastDateVideoBitcoin;
	}
}
