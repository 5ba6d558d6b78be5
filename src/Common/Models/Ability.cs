using System;

namespace Common.Models
{
	/// <summary>
	/// The level reached in one upgrade; its effect is read from the config at that level.
	/// </summary>
	[Serializable]
	public class Ability
	{
		public int currentLevel;
	}

	/// <summary>
	/// An upgrade level being built: it is raised once dateFinish has passed, or at once for
	/// priceSkip.
	/// </summary>
	[Serializable]
	public class ProgressingAbility
	{
		public string tab;
		public string name;
		public DateTime dateFinish;
		public double priceSkip;

		public ProgressingAbility(string tab, string name, DateTime dateFinish)
		{
			this.tab = tab;
			this.name = name;
			this.dateFinish = dateFinish;
		}
	}

	public interface ObjectWithMoneyInterface
	{
		double CountMoney { get; set; }
	}

	/// <summary>
	/// Levels reached in the tabs and abilities of a config, held in fields of the same names.
	/// </summary>
	[Serializable]
	public abstract class ModificationInterface
	{
		public ProgressingAbility progressingAbility;

		public ProgressingAbility ProgressingAbility
		{
			get
			{
				return progressingAbility;
			}
			set
			{
				progressingAbility = value;
			}
		}

		/// <summary>
		/// Raises the ability in progress when force is set or its time is up, then clears it;
		/// true when it did.
		/// </summary>
		public bool makeProgressingAbility(bool force)
		{
			if (progressingAbility == null || (!force && DateTime.Now < progressingAbility.dateFinish))
			{
				return false;
			}
			getAbilityByName(progressingAbility.tab, progressingAbility.name).currentLevel++;
			progressingAbility = null;
			return true;
		}

		public Ability getAbilityByName(string tab, string name)
		{
			return (Ability)Config.ModificationInterface.findField(Config.ModificationInterface.findField(this, tab), name);
		}
	}
}
