// The example host's entry point: `dotnet run --project example -- [Scene]` (default MainMenuV2) loads the scene and
// plays it from commands read one a line from standard input (see CommandConsole).
using UnityEngine;

// Log lines reach the console through the engine stand-in (Host.EchoToConsole).

public static class Program
{
    public static int Main(string[] args)
    {
        CommandConsole console = new CommandConsole();
        console.Start(args.Length > 0 ? args[0] : "MainMenuV2");
        string line;
        while (!console.QuitRequested && !Host.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            string output = console.Execute(line);
            if (output.Length > 0)
                System.Console.WriteLine(output);
        }
        return 0;
    }
}
