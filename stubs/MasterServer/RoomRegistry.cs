// Stands in for the game's master server itself: the rooms live in one JSON file (a list of rooms
// with the process that registered each), so that a dedicated-server process and a client process
// on this machine see the same list. Writes take a lock file; rooms of processes that are gone
// are dropped.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;

internal static class RoomRegistry
{
	/// <summary>One room as stored in the file: the Room fields plus what the master keeps for itself.</summary>
	internal sealed class Entry
	{
		public MasterMsgTypes.Room room;
		public int pid;
		public long processStartTicks;
	}

	private sealed class RoomsFile
	{
		public List<Entry> rooms = new List<Entry>();
	}

	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	/// <summary>The rooms whose processes still run.</summary>
	internal static List<Entry> Read(string path)
	{
		for (int attempt = 0; ; attempt++)
		{
			try
			{
				return Live(ReadFile(path).rooms);
			}
			catch (IOException) when (attempt < 20 && Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
			{
				Thread.Sleep(10);
			}
		}
	}

	/// <summary>Under the lock: reads the live rooms, lets change edit them, writes them back.</summary>
	internal static void Change(string path, Action<List<Entry>> change)
	{
		using (FileStream lockFile = TakeLock(path + ".lock"))
		{
			List<Entry> rooms = Live(ReadFile(path).rooms);
			change(rooms);
			string temp = path + "." + Environment.ProcessId + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(new RoomsFile { rooms = rooms }, options));
			// The rename replaces the file whole, so readers never see half a file.
			File.Move(temp, path, true);
		}
	}

	internal static Entry NewEntry(MasterMsgTypes.Room room)
	{
		using (Process self = Process.GetCurrentProcess())
		{
			return new Entry { room = room, pid = self.Id, processStartTicks = self.StartTime.ToUniversalTime().Ticks };
		}
	}

	private static RoomsFile ReadFile(string path)
	{
		if (!File.Exists(path))
		{
			return new RoomsFile();
		}
		string text = File.ReadAllText(path);
		RoomsFile file = null;
		try
		{
			file = JsonSerializer.Deserialize<RoomsFile>(text, options);
		}
		catch (JsonException)
		{
			// A damaged registry counts as empty; the next write replaces it.
		}
		if (file == null || file.rooms == null)
		{
			return new RoomsFile();
		}
		file.rooms.RemoveAll(e => e == null || e.room.UUID == null);
		return file;
	}

	private static List<Entry> Live(List<Entry> rooms)
	{
		return rooms.FindAll(e => IsRunning(e.pid, e.processStartTicks));
	}

	private static bool IsRunning(int pid, long startTicks)
	{
		if (pid == Environment.ProcessId)
		{
			return true;
		}
		try
		{
			using (Process p = Process.GetProcessById(pid))
			{
				if (p.HasExited)
				{
					return false;
				}
				try
				{
					// Another process that got the same id later is not the one that registered.
					return Math.Abs(p.StartTime.ToUniversalTime().Ticks - startTicks) < TimeSpan.TicksPerSecond;
				}
				catch (Exception)
				{
					return true;
				}
			}
		}
		catch (ArgumentException)
		{
			return false;
		}
		catch (InvalidOperationException)
		{
			return false;
		}
	}

	private static FileStream TakeLock(string lockPath)
	{
		for (int attempt = 0; ; attempt++)
		{
			try
			{
				return new FileStream(lockPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
			}
			catch (IOException e) when (!(e is DirectoryNotFoundException) && attempt < 1000)
			{
				// A lock older than 5 s belongs to a writer that died while holding it.
				try
				{
					if (DateTime.UtcNow - File.GetLastWriteTimeUtc(lockPath) > TimeSpan.FromSeconds(5) && File.Exists(lockPath))
					{
						File.Delete(lockPath);
					}
				}
				catch (IOException)
				{
				}
				Thread.Sleep(10);
			}
		}
	}
}
