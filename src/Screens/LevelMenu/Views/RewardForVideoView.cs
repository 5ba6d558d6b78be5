using System;
using UnityEngine;

namespace Screens.LevelMenu.Views
{
	/// <summary>Offer of bitcoins for a video; action refreshes the screen that showed it.</summary>
	public class RewardForVideoView : MonoBehaviour
	{
		public Action action;
	}
}
