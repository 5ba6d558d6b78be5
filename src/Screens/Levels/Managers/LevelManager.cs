using UnityEngine;

namespace Screens.Levels.Managers
{
	public class LevelManager : MonoBehaviour
	{
		public static LevelManager currentManager;

		/// <summary>Set while a minigame is open, so the level takes no taps.</summary>
		public bool disableAllInteractions;

		/// <summary>The scene the player leaves the level for.</summary>
		public string prevSceneName;

		void Awake()
		{
			currentManager = this;
		}
	}
}
