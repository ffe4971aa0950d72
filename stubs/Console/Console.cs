// Stands in for the Windows console that 001_part draws on, a device this machine lacks (.NET here refuses
// BufferWidth, BufferHeight and MoveBufferArea). Like that console it holds a buffer of character cells with
// colours, a cursor, the current colours and a title, and does on them what Program.cs and Position.cs call, and
// no more. The program's unqualified `Console.` calls reach this class first because it is in the global namespace.
// What the buffer holds is drawn through System.Console: on a terminal the terminal is the console window, a view
// of the buffer that follows the cursor, painted whole with ANSI sequences (the starting grey on black is the terminal's own
// colours); when standard output is not a terminal, each settled state of the buffer is printed as plain lines after
// a form-feed line, coloured runs wrapped in SGR codes. ReadLine echoes what is typed into the buffer at the cursor,
// as the console's line input does (keys on a terminal, else the characters of standard input).
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Sys = System.Console;

public static class Console
{
	struct Cell { public char c; public ConsoleColor fg, bg; }

	const ConsoleColor DefaultFg = ConsoleColor.Gray, DefaultBg = ConsoleColor.Black;
	// SGR foreground codes in ConsoleColor order; background codes are these plus 10.
	static readonly int[] Sgr = { 30, 34, 32, 36, 31, 35, 33, 37, 90, 94, 92, 96, 91, 95, 93, 97 };
	static readonly object gate = new object();
	static readonly bool plain = Sys.IsOutputRedirected;
	static Cell[] cells;
	static int width = 120, height = 300; // a new Windows console's buffer
	static int left, top;
	static string title = "";
	static long changes;
	static bool inputEnded;
	// terminal view: its size and the first buffer row and column it shows
	static int shownH, viewTop, viewLeft;
	static string shownTitle, lastFrame;
	static PosixSignalRegistration resized;

	static Console()
	{
		cells = new Cell[width * height];
		Fill(cells, 0, cells.Length, DefaultFg, DefaultBg);
		ForegroundColor = DefaultFg;
		BackgroundColor = DefaultBg;
		new Thread(Flusher) { IsBackground = true }.Start();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { lock (gate) { Render(); if (!plain) LeaveTerminal(); } };
#pragma warning disable CA1416 // SIGWINCH: redraw when the terminal changes size
		if (!plain)
			try { resized = PosixSignalRegistration.Create(PosixSignal.SIGWINCH, c => { lock (gate) Changed(); }); } catch { }
#pragma warning restore CA1416
	}

	public static ConsoleColor ForegroundColor { get; set; }
	public static ConsoleColor BackgroundColor { get; set; }

	public static void ResetColor()
	{
		ForegroundColor = DefaultFg;
		BackgroundColor = DefaultBg;
	}

	public static string Title
	{
		get { return title; }
		set { lock (gate) { title = value ?? ""; Changed(); } }
	}

	public static int BufferWidth
	{
		get { return width; }
		set { Resize(value, height); }
	}

	public static int BufferHeight
	{
		get { return height; }
		set { Resize(width, value); }
	}

	public static int CursorLeft
	{
		get { return left; }
		set { lock (gate) { Check(value, width); left = value; Changed(); } }
	}

	public static int CursorTop
	{
		get { return top; }
		set { lock (gate) { Check(value, height); top = value; Changed(); } }
	}

	public static void Write(string value)
	{
		lock (gate)
		{
			foreach (char ch in value ?? "")
				Put(ch);
			Changed();
		}
	}

	// Copies the area to the target (clipped to the buffer) and fills what it leaves with blanks, as the
	// six-argument overload does on Windows: black foreground on the current background.
	public static void MoveBufferArea(int sourceLeft, int sourceTop, int sourceWidth, int sourceHeight, int targetLeft, int targetTop)
	{
		lock (gate)
		{
			if (sourceWidth < 0 || sourceHeight < 0 || sourceLeft < 0 || sourceLeft + sourceWidth > width || sourceTop < 0
				|| sourceTop + sourceHeight > height || targetLeft < 0 || targetLeft > width || targetTop < 0 || targetTop > height)
				throw new ArgumentOutOfRangeException();
			Cell[] area = new Cell[sourceWidth * sourceHeight];
			for (int r = 0; r < sourceHeight; r++)
			{
				Array.Copy(cells, (sourceTop + r) * width + sourceLeft, area, r * sourceWidth, sourceWidth);
				Fill(cells, (sourceTop + r) * width + sourceLeft, sourceWidth, ConsoleColor.Black, BackgroundColor);
			}
			int w = Math.Min(sourceWidth, width - targetLeft);
			for (int r = 0; r < sourceHeight && targetTop + r < height; r++)
				Array.Copy(area, r * sourceWidth, cells, (targetTop + r) * width + targetLeft, w);
			Changed();
		}
	}

	// Line input: typed characters are echoed at the cursor in the current colours (at most 254, as on Windows),
	// Backspace takes back the last one, Enter moves the cursor to the start of the next row. At the end of the
	// input it returns null once; after that no more keys come, as from a console nobody types in.
	public static string ReadLine()
	{
		StringBuilder line = new StringBuilder();
		while (true)
		{
			int key = NextKey();
			if (key < 0 && line.Length == 0 && inputEnded)
				Thread.Sleep(Timeout.Infinite);
			lock (gate)
			{
				if (key < 0 && line.Length == 0)
				{
					inputEnded = true;
					NewLine();
					Changed();
					return null;
				}
				if (key < 0 || key == '\n')
				{
					NewLine();
					Changed();
					return line.ToString();
				}
				if (key == '\b' && line.Length > 0)
				{
					line.Length--;
					if (left > 0)
						left--;
					else if (top > 0)
					{
						top--;
						left = width - 1;
					}
					cells[top * width + left] = new Cell { c = ' ', fg = ForegroundColor, bg = BackgroundColor };
				}
				else if (key >= ' ' && line.Length < 254)
				{
					line.Append((char)key);
					Put((char)key);
				}
				Changed();
			}
		}
	}

	static int NextKey()
	{
		if (Sys.IsInputRedirected)
		{
			int ch;
			while ((ch = Sys.In.Read()) == '\r') { }
			return ch == 127 ? '\b' : ch;
		}
		ConsoleKeyInfo key = Sys.ReadKey(true);
		if (key.Key == ConsoleKey.Enter)
			return '\n';
		return key.Key == ConsoleKey.Backspace ? '\b' : key.KeyChar;
	}

	static void Put(char ch)
	{
		if (ch == '\r')
			left = 0;
		else if (ch == '\n')
			NewLine();
		else
		{
			cells[top * width + left] = new Cell { c = ch < ' ' ? ' ' : ch, fg = ForegroundColor, bg = BackgroundColor };
			if (++left == width)
				NewLine();
		}
	}

	// At the last row the buffer scrolls up one row, as the Windows console does.
	static void NewLine()
	{
		left = 0;
		if (top + 1 < height)
			top++;
		else
		{
			Array.Copy(cells, width, cells, 0, width * (height - 1));
			Fill(cells, width * (height - 1), width, ForegroundColor, BackgroundColor);
		}
	}

	static void Resize(int w, int h)
	{
		if (w <= 0 || h <= 0 || w >= short.MaxValue || h >= short.MaxValue)
			throw new ArgumentOutOfRangeException("value");
		lock (gate)
		{
			Cell[] next = new Cell[w * h];
			Fill(next, 0, next.Length, ForegroundColor, BackgroundColor);
			for (int r = 0; r < Math.Min(h, height); r++)
				Array.Copy(cells, r * width, next, r * w, Math.Min(w, width));
			cells = next;
			width = w;
			height = h;
			left = Math.Min(left, w - 1);
			top = Math.Min(top, h - 1);
			Changed();
		}
	}

	static void Check(int value, int size)
	{
		if (value < 0 || value >= size)
			throw new ArgumentOutOfRangeException("value");
	}

	static void Fill(Cell[] to, int start, int count, ConsoleColor fg, ConsoleColor bg)
	{
		for (int i = start; i < start + count; i++)
			to[i] = new Cell { c = ' ', fg = fg, bg = bg };
	}

	// Called holding gate. Drawing waits until the buffer has been still for 15 ms (at most 100 ms), so the
	// steps of one update of Program.cs are drawn together.
	static void Changed()
	{
		changes++;
		Monitor.PulseAll(gate);
	}

	static void Flusher()
	{
		long seen = 0;
		lock (gate)
			while (true)
			{
				while (changes == seen)
					Monitor.Wait(gate);
				Stopwatch since = Stopwatch.StartNew();
				do
				{
					seen = changes;
					Monitor.Wait(gate, 15);
				} while (changes != seen && since.ElapsedMilliseconds < 100);
				Render();
			}
	}

	static bool Blank(Cell cell)
	{
		return cell.c == ' ' && cell.bg == DefaultBg;
	}

	// Appends a cell, after SGR codes when it looks other than the pen's colours (a blank shows no foreground).
	static void Draw(StringBuilder sb, ref Cell pen, Cell cell)
	{
		if (cell.bg != pen.bg || cell.c != ' ' && cell.fg != pen.fg)
		{
			if (cell.c == ' ')
				cell.fg = pen.fg;
			sb.Append(cell.fg == DefaultFg && cell.bg == DefaultBg ? "\x1b[0m" : "\x1b[" + (cell.fg == DefaultFg ? 39 : Sgr[(int)cell.fg])
				+ ";" + (cell.bg == DefaultBg ? 49 : Sgr[(int)cell.bg] + 10) + "m");
			pen = cell;
		}
		sb.Append(cell.c);
	}

	static int LastUsedRow()
	{
		for (int i = cells.Length - 1; i >= 0; i--)
			if (!Blank(cells[i]))
				return Math.Max(i / width, top);
		return top;
	}

	static void Render()
	{
		StringBuilder sb = new StringBuilder();
		Cell blank = new Cell { c = ' ', fg = DefaultFg, bg = DefaultBg }, pen = blank;
		if (plain)
		{
			sb.Append("\f\n");
			for (int r = 0, last = LastUsedRow(); r <= last; r++)
			{
				int end = width;
				while (end > 0 && Blank(cells[r * width + end - 1]))
					end--;
				for (int c = 0; c < end; c++)
					Draw(sb, ref pen, cells[r * width + c]);
				if (pen.fg != DefaultFg || pen.bg != DefaultBg)
					sb.Append("\x1b[0m");
				pen = blank;
				sb.Append('\n');
			}
			if (sb.ToString() == lastFrame)
				return;
			lastFrame = sb.ToString();
		}
		else
		{
			int w = 80, h = 24;
			try
			{
				w = Math.Max(1, Sys.WindowWidth);
				h = Math.Max(1, Sys.WindowHeight);
			}
			catch { }
			if (title != shownTitle)
				sb.Append("\x1b]0;").Append(shownTitle = title).Append('\a');
			// Every cell of the view is drawn each time, so whatever else was written to the terminal is painted over.
			sb.Append("\x1b[?25l\x1b[0m");
			shownH = h;
			viewTop = Math.Max(Math.Min(viewTop, top), top - h + 1);
			viewLeft = Math.Max(Math.Min(viewLeft, left), left - w + 1);
			for (int i = 0; i < w * h; i++)
			{
				int r = viewTop + i / w, c = viewLeft + i % w;
				if (i % w == 0)
					sb.Append("\x1b[").Append(i / w + 1).Append(";1H");
				Draw(sb, ref pen, r < height && c < width ? cells[r * width + c] : blank);
			}
			sb.Append("\x1b[0m\x1b[").Append(top - viewTop + 1).Append(';').Append(left - viewLeft + 1).Append("H\x1b[?25h");
		}
		Sys.Out.Write(sb.ToString());
		Sys.Out.Flush();
	}

	// At exit the terminal's cursor goes to the start of the row below what the console shows.
	static void LeaveTerminal()
	{
		int row = LastUsedRow() - viewTop + 1;
		Sys.Out.Write(row < shownH ? "\x1b[" + (row + 1) + ";1H" : "\x1b[" + shownH + ";1H\n");
		Sys.Out.Flush();
	}
}
