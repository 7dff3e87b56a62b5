using System;

/// <summary>dotnet run --project example -- SCENE [step …]: see README.md for the steps.</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: dotnet run --project example -- SCENE [step …]");
			return 1;
		}
		Runner runner = new Runner(Console.WriteLine);
		runner.Run(args[0], args[1..]);
		return runner.exceptions > 0 ? 2 : 0;
	}
}
