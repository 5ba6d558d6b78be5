using System.Collections.Generic;
using System.Linq;

namespace Common.Models
{
	/// <summary>
	/// The level being played: its people, money, antivirus and the virus spreading there.
	/// </summary>
	public class Level : ObjectWithMoneyInterface
	{
		public static Level CurrentLevel;

		public Virus virus = new Virus();
		public double countMoney;
		public int countPeople;
		public int countInfected;
		public int antivirusForce;
		public bool showAds;
		/// <summary>Lower-cased ability names shown as unavailable on this level.</summary>
		public List<string> hiddenAbilities = new List<string>();
		/// <summary>Lower-cased code names offered on this level.</summary>
		public List<string> availableCodes = new List<string>();

		public double CountMoney
		{
			get
			{
				return countMoney;
			}
			set
			{
				countMoney = value;
			}
		}

		public int procentInfected()
		{
			return countPeople == 0 ? 0 : countInfected * 100 / countPeople;
		}

		public int forceVirus()
		{
			return (int)virus.valuesReached("propagation");
		}

		public int forceAntivirus()
		{
			return antivirusForce;
		}
	}

	public class Virus : ModificationInterface
	{
		public VirusPropagation propagation = new VirusPropagation();
		public VirusCodes codes = new VirusCodes();

		public float increaseMinigameCoef()
		{
			return 1f + (float)valuesReached("codes");
		}

		/// <summary>
		/// The sum of the config values at the levels reached in a tab.
		/// </summary>
		internal double valuesReached(string tab)
		{
			object tabObject = Config.ModificationInterface.findField(this, tab);
			return tabObject.GetType().GetFields().Sum(f => Config.Modification.SharedConfig.virus.getAbilityByName(tab, f.Name).values[((Ability)f.GetValue(tabObject)).currentLevel]);
		}
	}

	public class VirusPropagation
	{
		public Ability wifi = new Ability();
		public Ability bluetooth = new Ability();
	}

	public class VirusCodes
	{
		public Ability code1 = new Ability();
		public Ability code2 = new Ability();
	}
}
