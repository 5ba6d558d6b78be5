/*
 * Defines the saved player record and its upgrade types. User holds bitcoins and a
 * UserModification whose tab fields hold abilities. Each UserAbility remembers its tab and name,
 * so ControlAbility and HiddenAbility can find their config entry and read its value at
 * currentLevel. SkinPlayer keeps owned skin ids and loads the selected skin's sprite on demand.
 */
using System;
using System.Collections.Generic;
using HackmeGameUtils;
using UnityEngine;

namespace Common.Models
{
	/// <summary>
	/// The player, saved between starts: bitcoins, upgrade levels and skins.
	/// </summary>
	[Serializable]
	public class User : ObjectWithMoneyInterface
	{
		/// <summary>
		/// New players start with 100 bitcoins. CountMoney reads and writes this same field, so
		/// spending through ObjectWithMoneyInterface spends bitcoins.
		/// </summary>
		public double countBitcoins = 100;
		public UserModification modification = new UserModification();

		public double CountMoney
		{
			get
			{
				return countBitcoins;
			}
			set
			{
				countBitcoins = value;
			}
		}
	}

	[Serializable]
	public class UserModification : ModificationInterface
	{
		public FirstMinigameModification firstMinigame = new FirstMinigameModification();
		public ThirdMinigameModification thirdMinigame = new ThirdMinigameModification();
	}

	[Serializable]
	public class FirstMinigameModification
	{
		/// <summary>
		/// Tab and name strings must match the config's tab and field names, since the ability
		/// looks itself up by them.
		/// </summary>
		public ControlAbility speedPlayer = new ControlAbility("firstMinigame", "speedPlayer");
		public HiddenAbility firewallsHidden = new HiddenAbility("firstMinigame", "firewallsHidden");
	}

	[Serializable]
	public class ThirdMinigameModification
	{
		public HiddenAbility wallsHidden = new HiddenAbility("thirdMinigame", "wallsHidden");
		public HiddenAbility firewallsHidden = new HiddenAbility("thirdMinigame", "firewallsHidden");
		public ControlAbility controlPlayer = new ControlAbility("thirdMinigame", "controlPlayer");
		public SkinPlayer skinPlayer = new SkinPlayer();
	}

	/// <summary>
	/// A player's upgrade, whose effect is the user config's value at the level reached.
	/// </summary>
	[Serializable]
	public class UserAbility : Ability
	{
		private string tab;
		private string name;

		public UserAbility(string tab, string name)
		{
			this.tab = tab;
			this.name = name;
		}

		protected Config.Ability config
		{
			get
			{
				return Config.UserModification.SharedConfig.getAbilityByName(tab, name);
			}
		}
	}

	[Serializable]
	public class ControlAbility : UserAbility
	{
		public ControlAbility(string tab, string name) : base(tab, name)
		{
		}

		/// <summary>
		/// values is indexed by currentLevel, so level 0 reads values[0]; a level past the array's
		/// end throws.
		/// </summary>
		public double control { get { return config.values[currentLevel]; } }

		/// <summary>
		/// The config entry must be a Config.ControlAbility for this cast to hold.
		/// </summary>
		public double angular { get { return ((Config.ControlAbility)config).angular[currentLevel]; } }
	}

	[Serializable]
	public class HiddenAbility : UserAbility
	{
		public HiddenAbility(string tab, string name) : base(tab, name)
		{
		}

		public float procentHidden { get { return (float)config.values[currentLevel]; } }
	}

	/// <summary>
	/// Skins owned, the first from the start, and the one in use with its sprite.
	/// </summary>
	[Serializable]
	public class SkinPlayer
	{
		public int selectedIdSkin;
		/// <summary>
		/// Skin 0 is owned from the start, and selectedIdSkin defaults to 0, so a new player uses
		/// it.
		/// </summary>
		public List<int> availableIdSkins = new List<int> { 0 };
		/// <summary>
		/// The sprite is not saved, so after loading it is null until image reloads it.
		/// </summary>
		[NonSerialized]
		private Sprite sprite;

		public Sprite image
		{
			get
			{
				if (sprite == null)
				{
					updateSprite();
				}
				return sprite;
			}
		}

		/// <summary>
		/// Call after changing selectedIdSkin: image reloads only while sprite is null.
		/// </summary>
		public void updateSprite()
		{
			sprite = ImageCacher.sharedManager.getImageByPath(Config.UserModification.SharedConfig.thirdMinigame.skins[selectedIdSkin].spritePath);
		}

		public void addSkinId(int id)
		{
			// Ids already owned are ignored, so the list holds no duplicates.
			if (!availableIdSkins.Contains(id))
			{
				availableIdSkins.Add(id);
			}
		}
	}
}
