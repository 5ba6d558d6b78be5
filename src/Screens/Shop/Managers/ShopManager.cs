using System;
using HackmeGameUtils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Screens.Shop.Managers
{
	public class ShopManager : MonoBehaviour
	{
		/// <summary>Opens the Shop scene over the caller's, loading it additively the first time.</summary>
		public static void ShowShop(MonoBehaviour creator)
		{
			if (SceneManager.GetSceneByName("Shop").buildIndex != -1)
			{
				Utils.changeActiveSceneToSceneWithName("Shop");
				return;
			}
			creator.StartCoroutine(Utils.loadScene("Shop", true, () => Utils.changeActiveSceneToSceneWithName("Shop")));
		}
	}

	public class ShopUIManager : MonoBehaviour
	{
		/// <summary>Until then no bitcoin video is offered.</summary>
		public static DateTime lastDateVideoBitcoin;
	}
}
