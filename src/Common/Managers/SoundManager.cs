using UnityEngine;

namespace Common.Managers
{
	/// <summary>
	/// Plays the game's sounds, clips from Resources/Sounds, through an AudioSource kept across
	/// scenes.
	/// </summary>
	public class SoundManager
	{
		public static SoundManager SharedManager { get; } = new SoundManager();

		private AudioSource audioSource;

		private SoundManager()
		{
			GameObject gameObject = new GameObject("SoundManager");
			Object.DontDestroyOnLoad(gameObject);
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		public void playClick()
		{
			play("click");
		}

		public void playWinMiniGame()
		{
			play("win");
		}

		public void playBuyModification()
		{
			play("buy");
		}

		private void play(string clipName)
		{
			audioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + clipName));
		}
	}
}
