// The EConsole library's example: a host that opens the console window (the 001_part program, which the build
// puts next to this example), writes a line and a coloured line to it, and echoes each line typed in it until the
// line "exit" (close the console) or "kill" (end its process). Run: dotnet run --project 002_EConsole/example [-- PORT]
using System;
using System.IO;
using System.Threading;
using EConsole;

class Example
{
	static void Main(string[] args)
	{
		// This process's runtime takes note of the terminal's settings, to put them back at exit even when the console
		// program, which changes them while it reads keys, is killed.
		if (!System.Console.IsInputRedirected)
			_ = System.Console.KeyAvailable;
		int port = args.Length > 0 ? int.Parse(args[0]) : 1989;
		string exe = Path.Combine(AppContext.BaseDirectory, OperatingSystem.IsWindows() ? "001_part.exe" : "001_part");
		ManualResetEventSlim done = new ManualResetEventSlim();
		EConsole.Console console = new EConsole.Console(exe, "EConsole example", port, 80, 1024, "> ");
		console.OnConnect += () =>
		{
			console.WriteLine("Connected on port " + port + ". Lines you type come back; exit closes, kill ends.");
			console.SetColor(ConsoleColorLayer.Background, ConsoleColor.DarkBlue);
			console.SetColor(ConsoleColorLayer.Forground, ConsoleColor.Yellow);
			console.Write("A coloured line.");
			console.ResetColors();
			console.WriteLine("");
			console.SetCloseText("The host closed this console.\nPress enter to end it.");
		};
		console.OnRead += line =>
		{
			if (line == "exit" || line == "kill")
			{
				if (line == "exit")
					console.CloseConsole();
				else
					console.KillConsole();
				done.Set();
				return;
			}
			console.Write("echo: ");
			console.SetColor(ConsoleColorLayer.Forground, ConsoleColor.Green);
			console.WriteLine("[" + line + "]");
			console.ResetColors();
		};
		done.Wait();
		// The console ends when its user presses enter; the host ends after it, leaving it the terminal until then.
		while (console.isConsoleOpen)
			Thread.Sleep(50);
	}
}
