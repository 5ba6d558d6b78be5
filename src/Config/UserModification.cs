using System.Collections.Generic;
using System.Linq;

namespace Config
{
	/// <summary>
	/// The player's upgrades, paid in bitcoins; each has at most 4 levels.
	/// </summary>
	public class UserModification : ModificationInterface
	{
		public static UserModification SharedConfig { get; } = new UserModification();

		public FirstMinigameModification firstMinigame = new FirstMinigameModification();
		public ThirdMinigameModification thirdMinigame = new ThirdMinigameModification();
	}

	public class FirstMinigameModification
	{
		/// <summary>Added to the password marker's speed.</summary>
		public Ability speedPlayer = new Ability { title = "usermodif.speedPlayer", descriptionKey = "usermodif.speedPlayer.description", profitKey = "usermodif.profit.speed", maxLevel = 4, prices = new[] { 10, 20, 35, 50 }, duration = new[] { 30, 300, 1800, 7200 }, values = new double[] { 0, -0.1, -0.2, -0.3, -0.4 }, isPercent = true };
		/// <summary>Share of the password walls hidden.</summary>
		public Ability firewallsHidden = new Ability { title = "usermodif.passwordWalls", descriptionKey = "usermodif.passwordWalls.description", profitKey = "usermodif.profit.hidden", maxLevel = 4, prices = new[] { 15, 25, 40, 60 }, duration = new[] { 60, 600, 3600, 10800 }, values = new double[] { 0, 0.2, 0.3, 0.4, 0.5 }, isPercent = true };
	}

	public class ThirdMinigameModification
	{
		/// <summary>Share of the maze walls hidden.</summary>
		public Ability wallsHidden = new Ability { title = "usermodif.mazeWalls", descriptionKey = "usermodif.mazeWalls.description", profitKey = "usermodif.profit.hidden", maxLevel = 4, prices = new[] { 15, 25, 40, 60 }, duration = new[] { 60, 600, 3600, 10800 }, values = new double[] { 0, 0.25, 0.3, 0.4, 0.5 }, isPercent = true };
		/// <summary>Share of the maze points hidden.</summary>
		public Ability firewallsHidden = new Ability { title = "usermodif.mazePoints", descriptionKey = "usermodif.mazePoints.description", profitKey = "usermodif.profit.hidden", maxLevel = 4, prices = new[] { 15, 25, 40, 60 }, duration = new[] { 60, 600, 3600, 10800 }, values = new double[] { 0, 0.25, 0.3, 0.4, 0.5 }, isPercent = true };
		public ControlAbility controlPlayer = new ControlAbility { title = "usermodif.control", descriptionKey = "usermodif.control.description", profitKey = "usermodif.profit.control", maxLevel = 4, prices = new[] { 10, 20, 35, 50 }, duration = new[] { 30, 300, 1800, 7200 }, values = new double[] { 0, 0.1, 0.2, 0.3, 0.4 }, angular = new double[] { 2, 2.25, 2.5, 2.75, 3 }, isPercent = true };
		/// <summary>The maze player's skins, bought once; the first is free.</summary>
		public List<SkinAbility> skins = Enumerable.Range(0, 10).Select(i => new SkinAbility { title = "usermodif.skin", descriptionKey = "usermodif.skin.description", maxLevel = 1, prices = new[] { 20 * i }, duration = new[] { 0 }, values = new double[] { 0, 0 }, spritePath = "Skins/skin" + (i + 1) }).ToList();
	}
}
