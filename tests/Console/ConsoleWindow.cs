// Jobs E1-E5 through the real EConsole library and the real 001_part program, the test being the host. The
// library starts 001_part through a script that gives it a FIFO as standard input (where the test types) and a
// file as standard output, where the console stand-in prints each settled screen after a form feed.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace ConsoleWindow
{
	/// <summary>
	/// Gives each test its own temporary folder holding a named pipe, a launch script and the
	/// output file, starts the console host on a given port and turns its OnRead lines into a
	/// blocking queue. Tests type into the pipe with Type, take the lines read back with Next, and
	/// poll the output file with Shows; each of these waits up to 20 seconds before failing.
	/// Dispose kills whatever still runs and deletes the folder. The host-gone test skips Open and
	/// starts the script against its own listener, which is why Ends falls back to Program when
	/// Host is null.
	/// </summary>
	sealed class Window : IDisposable
	{
		[DllImport("libc")]
		static extern int mkfifo(string path, int mode);

		readonly string dir = Directory.CreateTempSubdirectory("econsole").FullName;
		readonly FileStream input;
		public readonly string Script;
		public readonly BlockingCollection<string> Read = new BlockingCollection<string>();
		public EConsole.Console Host;
		public Process Program;

		public Window()
		{
			Script = dir + "/run";
			// The mode 0x180 is 0600 in octal: read and write for the owner.
			mkfifo(dir + "/in", 0x180);
			File.WriteAllText(Script, "#!/bin/sh\nexec '" + AppContext.BaseDirectory + "001_part' \"$@\" <'" + dir + "/in' >'" + dir + "/out'\n");
			File.SetUnixFileMode(Script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
			// On Linux, opening the FIFO for both reading and writing returns at once without a
			// peer, and it keeps a writer open, so the program reading it does not hit end of file
			// between Type calls.
			input = new FileStream(dir + "/in", FileMode.Open, FileAccess.ReadWrite);
		}

		public Window Open(int port, int bufferSize = 1024)
		{
			ManualResetEventSlim connected = new ManualResetEventSlim();
			Host = new EConsole.Console(Script, "Test", port, 40, bufferSize, ">");
			Host.OnConnect += connected.Set;
			// Every line the host reads is queued here in order, for Next to take.
			Host.OnRead += Read.Add;
			Assert.True(connected.Wait(20000), "OnConnect");
			return this;
		}

		public void Type(string text)
		{
			input.Write(Encoding.ASCII.GetBytes(text));
			input.Flush();
		}

		public string Next()
		{
			Assert.True(Read.TryTake(out string line, 20000), "OnRead");
			return line;
		}

		// Waits until the last screen printed is the one expected.
		public void Shows(string expected)
		{
			string screen = "";
			// Rereads the whole file every 50 ms and keeps only what follows the last form feed
			// and newline. For example, "\f\n>\n\f\n>ab\n" gives ">ab\n". With no file or no frame
			// yet the screen is empty, so it keeps polling until 20 seconds have passed and the
			// Assert then reports the last screen seen.
			for (Stopwatch t = Stopwatch.StartNew(); screen != expected && t.ElapsedMilliseconds < 20000; Thread.Sleep(50))
			{
				screen = File.Exists(dir + "/out") ? File.ReadAllText(dir + "/out") : "";
				int frame = screen.LastIndexOf("\f\n");
				screen = frame < 0 ? "" : screen.Substring(frame + 2);
			}
			Assert.Equal(expected, screen);
		}

		public void Ends()
		{
			// With a Host this waits for isConsoleOpen to go false; without one it waits for
			// Program to exit.
			for (Stopwatch t = Stopwatch.StartNew(); (Host?.isConsoleOpen ?? !Program.HasExited) && t.ElapsedMilliseconds < 20000; )
				Thread.Sleep(50);
			Assert.False(Host?.isConsoleOpen ?? !Program.HasExited, "the console program still runs");
		}

		public void Dispose()
		{
			// Errors from killing are swallowed so that the input stream is still closed and the
			// folder still deleted.
			try { if (Host != null && Host.isConsoleOpen) Host.KillConsole(); } catch { }
			try { Program?.Kill(); } catch { }
			input.Dispose();
			Directory.Delete(dir, true);
		}
	}

	public class ConsoleWindowTests
	{
		[Fact]
		public void E1_OpensConnectsAndShowsThePrompt()
		{
			using Window w = new Window().Open(47811);
			Assert.True(w.Host.canWrite);
			w.Shows(">\n");
		}

		[Fact]
		public void E2_OutputGoesAboveThePromptAndHalfTypedLine()
		{
			using Window w = new Window().Open(47812);
			w.Type("ab");
			w.Shows(">ab\n");
			w.Host.WriteLine("one\ntwo");
			w.Host.Write("three");
			w.Host.Write(" four\nfive");
			// The unfinished "five" still gets its own row above the prompt, and the half-typed
			// "ab" stays on the prompt line below it.
			w.Shows("one\ntwo\nthree four\nfive\n>ab\n");
			w.Type("c\n");
			Assert.Equal("abc", w.Next());
		}

		[Fact]
		public void E3_ColourBytesGiveTheirColoursAndResetRestores()
		{
			using Window w = new Window().Open(47813);
			string row = "";
			// These are ANSI foreground codes in ConsoleColor order (0 Black to 15 White), with 90
			// to 97 for the light colours. Each x is expected after its code and 49, the default
			// background; for example, DarkBlue (1) gives "\x1b[34;49mx".
			int[] sgr = { 30, 34, 32, 36, 31, 35, 33, 0, 90, 94, 92, 96, 91, 95, 93, 97 }; // 0: Gray, the default
			foreach (ConsoleColor colour in Enum.GetValues<ConsoleColor>())
			{
				w.Host.SetColor(EConsole.ConsoleColorLayer.Forground, colour);
				w.Host.Write("x");
				row += (sgr[(int)colour] == 0 ? "\x1b[0m" : "\x1b[" + sgr[(int)colour] + ";49m") + "x";
			}
			// The foreground is still White, the loop's last colour, so this row is expected as
			// 97;44. The 7 letters of "on blue" plus 33 spaces fill the row's 40 columns.
			w.Host.SetColor(EConsole.ConsoleColorLayer.Background, ConsoleColor.DarkBlue);
			w.Host.WriteLine("\non blue");
			w.Host.ResetColors();
			w.Host.WriteLine("plain");
			// The row written on a background colour has it in full, as MoveBufferArea fills it on Windows.
			w.Shows(row + "\x1b[0m\n\x1b[97;44mon blue" + new string(' ', 33) + "\x1b[0m\nplain\n>\n");
		}

		[Fact]
		public void E4_TypedLinesReachOnReadAcrossSplitReads()
		{
			using Window w = new Window().Open(47814, bufferSize: 4); // both sides read 4 bytes at a time
			// With 4-byte reads, "hello world\n" arrives in three pieces, and the empty line
			// between two newlines must still come out as its own empty string.
			w.Type("hello world\n\nbye\n");
			Assert.Equal(new[] { "hello world", "", "bye" }, new[] { w.Next(), w.Next(), w.Next() });
			w.Host.WriteLine("echo: hello world");
			w.Shows("echo: hello world\n>\n");
		}

		[Fact]
		public void E5_CloseShowsTheLastCloseTextAndEnds()
		{
			using Window w = new Window().Open(47815);
			w.Host.SetCloseText("first");
			w.Host.SetCloseText("bye\nfor now");
			w.Host.OnRead += line => w.Host.CloseConsole(); // as the example does on "exit"
			w.Type("exit\n");
			// The prompt line is still printed under the close text. The program then waits for a
			// line before it ends, which the next Type supplies.
			w.Shows("bye\nfor now\n>\n");
			w.Type("\n");
			w.Ends();
		}

		[Fact]
		public void E5_KillEndsTheProgram()
		{
			using Window w = new Window().Open(47816);
			w.Host.KillConsole();
			w.Ends();
		}

		[Fact]
		public void E5_HostGoneShowsTheDefaultCloseText()
		{
			using Window w = new Window();
			TcpListener host = new TcpListener(IPAddress.Loopback, 47817);
			host.Start();
			// Starts the script directly against this test's listener standing in as the host, so
			// Host stays null and Ends watches Program.
			w.Program = Process.Start(w.Script, "Test > 47817 1024 40");
			Socket console = host.AcceptSocket();
			host.Stop();
			w.Shows(">\n");
			// Closing the accepted socket is the host going away. The program then shows its
			// default close text and waits for enter.
			console.Close();
			w.Shows("Press enter to continue...\n>\n");
			w.Type("\n");
			w.Ends();
		}
	}
}
