using System;

public static class Program
{
	/// <summary>
	/// dotnet run --project example -- [SCENE]: starts Level (and SCENE over it), then runs one
	/// command a line from standard input.
	/// </summary>
	public static void Main(string[] args)
	{
		Host.start(args.Length > 0 ? args[0] : "Level");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				Host.execute(line);
			}
			catch (Exception exception)
			{
				// As the engine does, an exception is logged and the game goes on.
				Console.WriteLine("error: " + (exception.InnerException ?? exception).Message);
			}
		}
	}
}
