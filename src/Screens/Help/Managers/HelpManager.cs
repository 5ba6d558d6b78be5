using HackmeGameUtils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Screens.Help.Managers
{
	public class HelpManager : MonoBehaviour
	{
		/// <summary>Opens the Help scene over the caller's, loading it additively the first time.</summary>
		public static void ShowHelp(MonoBehaviour creator)
		{
			if (SceneManager.GetSceneByName("Help").buildIndex != -1)
			{
				Utils.changeActiveSceneToSceneWithName("Help");
				return;
			}
			creator.StartCoroutine(Utils.loadScene("Help", true, () => Utils.changeActiveSceneToSceneWithName("Help")));
		}
	}
}
