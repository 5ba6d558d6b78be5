using System.Collections.Generic;

namespace Config
{
	/// <summary>
	/// One upgrade. Each level bought costs prices[level] and takes duration[level] seconds to
	/// build; values[level] is the effect at that level, index 0 being not bought.
	/// </summary>
	public class Ability
	{
		public string title;
		public string descriptionKey;
		public string profitKey;
		public int maxLevel;
		public int[] prices;
		public int[] duration;
		public double[] values;
		public bool isPercent;

		/// <summary>
		/// The text of the gain that buying level + 1 brings, e.g. "+15" or "+10%".
		/// </summary>
		public string profit(int level)
		{
			return (values[level + 1] - values[level]).ToString(isPercent ? "+0.#%;-0.#%" : "+0.##;-0.##");
		}
	}

	public class SkinAbility : Ability
	{
		public string spritePath;
	}

	/// <summary>
	/// values are the control gained; angular holds the maze player's drag at each level.
	/// </summary>
	public class ControlAbility : Ability
	{
		public double[] angular;
	}

	/// <summary>
	/// A config whose public instance fields are its tabs, and whose tabs' public fields are their
	/// abilities; the screens find both by reflection, so they hold no other public field.
	/// </summary>
	public abstract class ModificationInterface
	{
		public Ability getAbilityByName(string tab, string name)
		{
			return (Ability)findField(findField(this, tab), name);
		}

		/// <summary>
		/// The value of owner's public field with that name, case-insensitive.
		/// </summary>
		public static object findField(object owner, string name)
		{
			return owner.GetType().GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase).GetValue(owner);
		}
	}
}
