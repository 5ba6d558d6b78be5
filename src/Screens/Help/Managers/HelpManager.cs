using HackmeGameUtils;
using UnityEngine;

namespace Screens.Help.Managers
{
	public class HelpManager : MonoBehaviour
	{
		public static void ShowHelp(MonoBehaviour creator)
		{
			Utils.showScene(creator, "Help");
		}
	}
}
