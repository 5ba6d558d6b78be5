using UnityEngine.Events;

namespace Screens.Levels.Views.UI
{
	/// <summary>What restarting the level does, wired by the level's scene.</summary>
	public class RestartLevel : UnityEvent
	{
	}
}
