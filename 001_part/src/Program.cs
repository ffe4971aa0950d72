/*
 * Runs a line-based console client for a TCP server on the loopback address. The main thread shows
 * the prompt, reads a line, erases the echo and sends the line newline-terminated. Meanwhile an
 * asynchronous receive chain splits incoming bytes into newline-ended frames whose first byte
 * selects an action. Text frames are drawn at the shared pos, above an input area of InputHeight
 * rows that is shifted down as output grows. Stop closes the socket, clears running and prints the
 * close text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

class Program
{



    private static Socket clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    static int bufferSize = 1024;
    static byte[] buffer;

    private static int port = 1989;
    private static bool running = false;

    private static int width = 4;
    private static Position pos;



    /// <summary>
    /// Rows kept below the output for the prompt and typed text; Main recomputes it from the prefix
    /// length and width.
    /// </summary>
    private static int InputHeight = 255;

    /// <summary>
    /// Bytes of a frame whose closing newline has not arrived yet, carried from one receive to the
    /// next.
    /// </summary>
    private static List<byte> bufferOverload = new List<byte>();


    private static string prefix = ">";

    /// <summary>
    /// Lines printed by Stop; Main adds one default line, and frames 253 and 254 clear or extend
    /// the list.
    /// </summary>
    private static List<string> consoleCloseText = new List<string>();







    static void Main(string[] args)
    {

        //Args
        //0: Title
        //1: Prefix
        //2: Port
        //3: bufferSize
        //4: Width


        if(args.Length != 5)
        {
            return;
        }

        Console.Title = args[0];
        prefix = args[1];
        if (!Int32.TryParse(args[2], out port))
        {
            return;
        }
        if (!Int32.TryParse(args[3], out bufferSize))
        {
            return;
        }
        if (!Int32.TryParse(args[4], out width))
        {
            return;
        }

        consoleCloseText.Add("Press enter to continue...");

        Console.BufferWidth = width;
        prefix = prefix.Trim('\n');
        // Example: prefix ">" and width 80 give ceil(256 / 80) = 4 input rows.
        InputHeight = (int)Math.Ceiling((float)(prefix.Length + 255)/width);

        //Code

        buffer = new byte[bufferSize];
        bufferOverload = new List<byte>();
        running = true;

        pos = new Position(0, 0);
        Loop();


    }

    private static void Loop()
    {


        try
        {

            clientSocket.Connect(IPAddress.Loopback, port);
            clientSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), null);
        }
        catch (SocketException)
        {

            running = false;


            return;
        }


        // Ends only by the check after a read: a close answering the line just sent still shows and waits for enter.
        while (true)
        {



            Console.Write(prefix);
            string line = Console.ReadLine();
            // ReadLine leaves the cursor on the row after the echoed input, so ClearConsole blanks
            // that echo before sending.
            ClearConsole();

            if (!running)
            {
                return;
            }

            Send(line);


        }


    }

    private static void ClearConsole()
    {
        int left = Console.CursorLeft;
        int top = Console.CursorTop;

        Console.CursorLeft = 0;
        Console.CursorTop--;

        for (int i = 0; i < Console.BufferWidth; i++)
        {

            Console.Write(" ");

        }

        // A full row of spaces can leave the cursor wrapped onto the next row, so both coordinates
        // are set again.
        Console.CursorLeft = 0;
        Console.CursorTop = top - 1;
    }

    private static void Send(String text)
    {



        // The newline ends the frame for the server; Encoding.ASCII turns non-ASCII characters
        // into '?'.
        byte[] data = Encoding.ASCII.GetBytes((text + "\n"));
        clientSocket.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(SendCallback), null);
    }

    private static void ReceiveCallback(IAsyncResult AR)
    {


        try
        {


            // Zero bytes means the peer closed the connection; no further receive is posted.
            int receivedBytes = clientSocket.EndReceive(AR);

            if (receivedBytes == 0)
            {
                Stop(consoleCloseText);
                return;
            }

            byte[] dataBuffer = new byte[receivedBytes];
            Array.Copy(buffer, dataBuffer, receivedBytes);

            List<byte> msgBytes = new List<byte>();

            for (int i = 0; i < receivedBytes; i++)
            {
                byte b = dataBuffer[i];
                // A newline completes a frame made of bytes carried from earlier reads plus this
                // read's bytes; its first byte is the type and the rest is the payload.
                if (b == '\n')
                {

                    bufferOverload.AddRange(msgBytes);

                    byte msg = bufferOverload[0];
                    byte[] msgContent = new byte[bufferOverload.Count - 1];
                    Array.Copy(bufferOverload.ToArray(), 1, msgContent, 0, msgContent.Length);

                    // Type 255 stops before handling and drops any later frames in the same read.
                    if(msg == 255)
                    {
                        Stop(consoleCloseText);
                        return;
                    }

                    HandleMSG(msg, msgContent);

                   
                    msgBytes.Clear();
                    bufferOverload.Clear();



                }
                else
                {
                    
                    msgBytes.Add(b);

                    // An unterminated tail at the end of a read moves into bufferOverload until a
                    // later newline completes it.
                    if(i == receivedBytes - 1)
                    {

                        bufferOverload.AddRange(msgBytes);
                        msgBytes.Clear();
                    }
                }
            }

            clientSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), null);




        }
        catch (Exception)
        {
            // Any exception while reading or handling a frame also closes the connection.
            Stop(consoleCloseText);
        }



    }


    private static void HandleMSG(byte msg, byte[] msgContent)
    {


        //Normal + \n       0
        //Normal            1
        //Color             2
        //Reset Color       3
        //ClearCloseText    253
        //AddCloseText      254



        if (msg == 0)
        {
            WriteLine(Encoding.ASCII.GetString(msgContent));
            return;
        }

        if (msg == 1)
        {
            Write(Encoding.ASCII.GetString(msgContent));
            return;
        }


        if(msg == 2)
        {
            SetColor(msgContent);
            return;
        }


        if (msg == 3)
        {

            Console.ResetColor();
            return;
        }

        if (msg == 253)
        {
            consoleCloseText.Clear();
            return;
        }

        // Adds one line per frame to the text Stop prints; codes not matched above are ignored.
        if(msg == 254)
        {
            consoleCloseText.Add(Encoding.ASCII.GetString(msgContent));
            return;
        }





    }


    private static void SetColor(byte[] msg)
    {

        // The payload must be exactly two bytes: a target byte, where 0 means background and any
        // other value foreground, then a color code.
        if (msg.Length != 2)
        {
            return;
        }

        if (msg[0] == 0)
        {


            Console.BackgroundColor = GetColor(msg[1]);
            return;
        }

        Console.ForegroundColor = GetColor(msg[1]);
        



    }

    private static ConsoleColor GetColor(byte colorCode)
    {

        // Codes 240 to 255 index the 16 ConsoleColor names in value order, so 240 is Black and 255
        // is White; other codes throw, and ReceiveCallback's catch then stops.
        string text = Enum.GetNames(typeof(ConsoleColor))[colorCode - 240];

        return (ConsoleColor)Enum.Parse(typeof(ConsoleColor), text);

    }



    private static void Write(string text)
    {

        

        // Example: pos (3,0), width 4 and six characters give x 9, which FixBounds turns into
        // (1,2).
        Position newPos = new Position(pos.x, pos.y);
        newPos.x += text.Length;
        newPos.FixBounds();


        int oldLeft = Console.CursorLeft;

        // The buffer must hold the output rows, the row after them and the whole input area.
        int neededHeight = newPos.y + 2 + InputHeight;
        if(Console.BufferHeight < neededHeight)
        {
            Console.BufferHeight = neededHeight;
        }

        // Moves the input area from the cursor row to just below the new output before the text is
        // drawn where it used to be.
        Console.MoveBufferArea(0, Console.CursorTop, Console.BufferWidth, InputHeight, 0, newPos.y + 1);
        Console.CursorLeft = pos.x;
        Console.CursorTop = pos.y;

        Console.Write(text);


        Console.CursorLeft = oldLeft;
        Console.CursorTop = newPos.y + 1;

        pos.x = newPos.x;
        pos.y = newPos.y;



    }

    private static void WriteLine(string text)
    {

        Position newPos = new Position(pos.x, pos.y);
        newPos.x += text.Length;
        newPos.FixBounds();
        // Unlike Write, the next output starts at column 0 of the following row, and the input
        // area moves onto that row.
        newPos.x = 0;
        newPos.y++; 

        int oldLeft = Console.CursorLeft;

        int neededHeight = newPos.y + 1 + InputHeight;
        if (Console.BufferHeight < neededHeight)
        {
            Console.BufferHeight = neededHeight;
        }

        Console.MoveBufferArea(0, Console.CursorTop, Console.BufferWidth, InputHeight, 0, newPos.y);
        Console.CursorLeft = pos.x;
        Console.CursorTop = pos.y;

        Console.Write(text);


        Console.CursorLeft = oldLeft;
        Console.CursorTop = newPos.y; 



        pos.x = newPos.x;
        pos.y = newPos.y;

    }


    private static void Stop(List<string> text)
    {

        running = false;
        clientSocket.Shutdown(SocketShutdown.Both);
        clientSocket.Close();

        foreach(string t in text)
        {
            WriteLine(t);
        }


    }


  

    private static void SendCallback(IAsyncResult AR)
    {
        clientSocket.EndSend(AR);
    }










}
