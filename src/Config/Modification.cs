namespace Config
{
	public class Modification
	{
		public static Modification SharedConfig { get; } = new Modification();

		public VirusModification virus = new VirusModification();
	}

	public class VirusModification : ModificationInterface
	{
		public PropagationModification propagation = new PropagationModification();
		public CodesModification codes = new CodesModification();
	}

	/// <summary>
	/// Values are added to the virus force.
	/// </summary>
	public class PropagationModification
	{
		public Ability wifi = new Ability { title = "modif.wifi", descriptionKey = "modif.wifi.description", profitKey = "modif.profit.force", maxLevel = 3, prices = new[] { 100, 250, 500 }, duration = new[] { 10, 30, 60 }, values = new double[] { 0, 10, 25, 45 } };
		public Ability bluetooth = new Ability { title = "modif.bluetooth", descriptionKey = "modif.bluetooth.description", profitKey = "modif.profit.force", maxLevel = 3, prices = new[] { 80, 200, 400 }, duration = new[] { 5, 20, 40 }, values = new double[] { 0, 5, 15, 30 } };
	}

	/// <summary>
	/// Values raise the minigame time coefficient; each level lists the codes it offers.
	/// </summary>
	public class CodesModification
	{
		public Ability code1 = new Ability { title = "modif.code1", descriptionKey = "modif.code1.description", profitKey = "modif.profit.time", maxLevel = 1, prices = new[] { 300 }, duration = new[] { 30 }, values = new double[] { 0, 0.2 }, isPercent = true };
		public Ability code2 = new Ability { title = "modif.code2", descriptionKey = "modif.code2.description", profitKey = "modif.profit.time", maxLevel = 1, prices = new[] { 600 }, duration = new[] { 60 }, values = new double[] { 0, 0.3 }, isPercent = true };
	}
}
