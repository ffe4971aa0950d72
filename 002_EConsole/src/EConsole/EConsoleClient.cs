/*
 * Hosts a separate console program and talks to it over a local TCP connection. The constructor
 * binds a loopback listener on the given port and starts accepting. It then starts the program
 * with the title, prefix, port, buffer size and width as quoted arguments. When the program
 * connects, OnConnect fires. Incoming bytes are split at newlines into ASCII lines for OnRead.
 * Outgoing calls send frames made of a msg type byte, a payload and a closing newline, and only
 * while canWrite holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
namespace EConsole
{
	public enum ConsoleColorLayer
	{
		Background,
		Forground
	}
	public class Console
	{
		string exePath = "";
		int bufferSize = 1024;
		int port = 1989;
		/// <summary>
		/// Holds the text after the last newline of a receive, so that a line split across receives
		/// is joined before OnRead sees it.
		/// </summary>
		string bufferOverload = "";
		string title;
		string prefix = ">";   
		int width = 255;
		public event ReceivedText OnRead;
		public event ConsoleConnected OnConnect;
		Socket clientSocket;
		Socket serverSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
		private Process exe;
		private byte[] buffer;
		bool waitingForConnection = false;
		public Console(string exePath, string title = "Console", int port = 1989, int consoleWidth = 255, int bufferSize = 1024, string prefix = ">")
		{
			this.bufferSize = bufferSize;
			this.prefix = prefix;
			this.port = port;
			this.title = title;
			this.exePath = exePath;
			width = consoleWidth;
			bufferOverload = "";
			buffer = new byte[this.bufferSize];
			SetupServerSocket();
		}

		/// <summary>
		/// The listener is bound and accepting before the program starts, so the program's connect
		/// attempt finds the port open; Listen(1) leaves room for one pending connection.
		/// </summary>
		private void SetupServerSocket()
		{
			serverSocket.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, port));
			serverSocket.Listen(1);
			waitingForConnection = true;
			serverSocket.BeginAccept(AcceptCallback,null);
			StartExe();
		}
		void AcceptCallback(IAsyncResult AR)
		{
			clientSocket = serverSocket.EndAccept(AR);
			clientSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ReceiveCallback, null);
			waitingForConnection = false;
			OnConnect();
		}
		private void ReceiveCallback(IAsyncResult AR)
		{
			int received;
			// A receive ends when the console program closes the connection (0 bytes) or when CloseConsole or
			// KillConsole (perhaps from OnRead) closed the socket.
			try { received = clientSocket.EndReceive(AR); } catch (Exception) { return; }
			if (received == 0) return;

			byte[] dataBuf = new byte[received];
			Array.Copy(buffer, dataBuf, received);
			List<byte> receivedBytes = new List<byte>();
			// Example: receiving "ab\ncd" raises OnRead("ab") and keeps "cd"; a following receive
			// of "e\n" raises OnRead("cde").
			for (int index = 0; index < received; index++)
			{
				byte b = dataBuf[index];
				if (b == (byte)msg.endLine)
				{
					 bufferOverload += Encoding.ASCII.GetString(receivedBytes.ToArray());
					 OnRead(bufferOverload);
					 bufferOverload = "";
					 receivedBytes.Clear();
				}
				else 
				{
					receivedBytes.Add(b);
					if(index == received -1 )
					{
						bufferOverload += Encoding.ASCII.GetString(receivedBytes.ToArray());
					}
				}
			}
			try { clientSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ReceiveCallback, null); } catch (ObjectDisposedException) { }
		}

		private void SendCallback(IAsyncResult AR)
		{
			clientSocket.EndSend(AR);
			// AsyncState is the array handed to BeginSend in Send, so the connection closes only
			// after a Close frame has been fully sent.
			if (((byte[])AR.AsyncState)[0] == (byte)msg.Close) // close message
			{
				CloseConnections();
			}
		}

		void CloseConnections()
		{
			// Shutdown fails on a socket that is not connected (the listening one, or a connection the console
			// reset); both sockets are closed all the same.
			try { clientSocket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
			try { serverSocket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }

			clientSocket.Close();
			serverSocket.Close();
		}
		static string QuoteArgument(string value)
		{
			// Doubles the backslashes that precede a quote and escapes the quote, then doubles
			// trailing backslashes so they don't escape the closing quote, following Windows
			// command-line parsing; null becomes an empty quoted argument.
			string escaped = Regex.Replace(value ?? "", @"(\\*)""", @"$1$1\""");
			escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
			return "\"" + escaped + "\"";
		}
		string GetArguments()
		{
			return QuoteArgument(title) + " " + QuoteArgument(prefix) + " \"" + port.ToString() + "\" \"" + bufferSize.ToString() + "\" \"" + width.ToString() + "\"";
		}
		void StartExe()
		{
			exe = new Process();
			exe.StartInfo.FileName = exePath;
			exe.StartInfo.Arguments = GetArguments();
			exe.StartInfo.UseShellExecute = false;
			exe.StartInfo.ErrorDialog = false;
			exe.Start();
		}


		private void Send(byte[] data)
		{
			// Before a connection is accepted, clientSocket is null and nothing is sent; any
			// failure starting the send is swallowed.
			if (data.Length == 0)
				return;
			try
			{
				if (clientSocket != null)
				{
					clientSocket.BeginSend(data, 0, data.Length, SocketFlags.None, SendCallback, data);
				} 
			}
			catch
			{ }
		}

		/// <summary>
		/// After each newline in the payload the type byte is inserted, so every line of a
		/// multi-line text is tagged, and the index skips the inserted byte. Example:
		/// [0,'a','\n','b'] with type 0 becomes [0,'a','\n',0,'b','\n'].
		/// </summary>
		private void FormatForSend(List<byte> msg, byte msgtype)
		{
			for (int index = 0; index < msg.Count; index++)
			{
				if (msg[index] == (byte)'\n')
				{
					index += 1;
					msg.Insert(index, msgtype);
				}
			}
			msg.Add((byte)'\n');
		}
		void SendMSG(msg msg, msg newLineMsg, byte[] data)
		{
			if (!canWrite)
				return;
			List<byte> list = new List<byte>();
			list.Add((byte)msg);
			list.AddRange(data);
			FormatForSend(list, (byte)newLineMsg);
			Send(list.ToArray());
		}
		public void ResetColors()
		{
			if (!canWrite){
				return;
			}
			byte[] data = new byte[2];
			data[0] = (byte)msg.ResetColors;
			data[1] = (byte)msg.endLine;
			Send(data);
		}
		public void SetColor(ConsoleColorLayer layer, ConsoleColor color)
		{
			if (!canWrite){
				return;
			}
			string[] names = Enum.GetNames(typeof(ConsoleColor));
			string colorName = Enum.GetName(typeof(ConsoleColor), color);
			// Enum.GetNames lists ConsoleColor's 16 names in value order, so the byte is 240 plus
			// the color's value, from 240 to 255; Red (12) gives 252, and an undefined color stays
			// at 240.
			byte colorByte = 240;
			for (byte index =0; index < names.Length;index++)
			{
				if (colorName == names[index])
				{
					colorByte += index;
					break;
				}
			}
			byte[] data = new byte[4];
			data[0] = (byte)msg.ChangeColor;
			data[1] = layer == ConsoleColorLayer.Background ? (byte)0 : (byte)1;
			data[2] = colorByte;
			data[3] = (byte)msg.endLine;
			Send(data);
		}
		public void WriteLine(string text)
		{
			if (!canWrite){
				return;
			}
			byte[] data = Encoding.ASCII.GetBytes(text);
			SendMSG(msg.WriteLine, msg.WriteLine, data);
		}
		public void Write(string text)
		{
			if (!canWrite){
				return;
			}
			// Example: "a\nb\nc" sends "a\nb" as WriteLine frames and "c" as a Write frame.
			int end = text.LastIndexOf('\n');
			if (end >= 0)
			{
				// The lines up to the last newline end with one, so they go as WriteLine; only the rest goes as Write.
				WriteLine(text.Substring(0, end));
				text = text.Substring(end + 1);
				if (text.Length == 0)
					return;
			}
			byte[] data = Encoding.ASCII.GetBytes(text);
			SendMSG(msg.Write, msg.WriteLine, data);
		}
		public void SetCloseText(string closeMsg)
		{
			if (!canWrite){
				return;
			}
			byte[] data = Encoding.ASCII.GetBytes(closeMsg);
			// The program's close text is reset first; then the new text is sent with every line
			// tagged CloseText.
			byte[] reset = new byte[2];
			reset[0] = (byte)msg.ResetCloseText;
			reset[1] = (byte)msg.endLine;
			Send(reset);
			SendMSG(msg.CloseText,msg.CloseText, data);
		}
		public void CloseConsole()
		{
			if (!canWrite){
				return;
			}
			byte[] data = new byte[2];
			// SendCallback closes the sockets once this frame has gone out.
			data[0] = (byte)msg.Close;
			data[1] = (byte)msg.endLine;
			Send(data);
		}
		public void KillConsole()
		{
			// Kills the process without sending a close frame, then closes both sockets, which
			// ends any pending receive.
			exe.Kill();
			CloseConnections();
		}
		public bool canWrite
		{
			get
			{
				// Writing needs an accepted, connected socket and a running program; every public
				// write checks this and does nothing otherwise.
				return !isWaitingForConnection && isConsoleOpen && isConnected;
			}
		}
		public bool isConnected
		{
			get
			{
				if (clientSocket == null)
					return false;
				return clientSocket.Connected;
			}
		}
		public bool isConsoleOpen
		{
			get
			{
				if (exe == null)
					return false;
				return !exe.HasExited;
			}
		}
		public bool isWaitingForConnection { get { return waitingForConnection; } }
	}
	public delegate void ReceivedText(string text);
	public delegate void ConsoleConnected();
}
