using System;
using UnityEngine;

namespace Screens.Levels.Views
{
	/// <summary>
	/// A house window whose animator plays its infection; animationEnd tells when the state set
	/// through isInfected has played.
	/// </summary>
	public class Window : MonoBehaviour
	{
		public event Action<int, int, bool> animationEnd;

		private int houseIndex;
		private int windowIndex;
		private bool shownInfected;

		public void setupIndexes(int house, int window)
		{
			houseIndex = house;
			windowIndex = window;
		}

		void Update()
		{
			Animator animator = GetComponent<Animator>();
			bool infected = animator.GetBool("isInfected");
			if (infected != shownInfected && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				shownInfected = infected;
				if (animationEnd != null)
				{
					animationEnd(houseIndex, windowIndex, !infected);
				}
			}
		}
	}
}
