// Stand-in for the game's server: a scripted TCP peer that speaks the client's framing, plus a small HTTP file server for the asset host.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

// Usage: GameServer SCRIPT [port=13356] [www-folder] [http-port=8085]
//
// Script, one statement a line; '#' at the start of a line or after a space starts a comment:
//   connect              block sent to every client as soon as it connects
//   on OPCODE            block answering the first message with that opcode; a second 'on' block
//                        for the same opcode answers the second such message, and so on
//   send OPCODE VALUE... (inside a block) a message: short opcode, then the values
//   wait SECONDS         (inside a block) pause before the next line of the block
//   close                (inside a block) drop the connection
//   reset                (inside a block) drop the connection with a reset (RST)
//   badkey OPCODE VALUE... (inside a block) as send, with a wrong key (the client must discard it)
// Values: byte:N bool:true|false short:N int:N str:TEXT str: (empty)
//         bytes:1,2,3 (a short count then bytes) strs:a,b (a short count then strings)
// Lines typed on standard input (send, wait, close, reset) go to every connected client.
//
// A client that reconnects gets the connect block again; the 'on' blocks are shared by all
// connections and their consumption simply goes on where it was (no reset on reconnect).
// stdout carries the protocol log (http, listening, connect ADDR, recv OPCODE HEX, bad key, disconnect ADDR);
// stderr the rest (each message sent, each HTTP request, errors).
public static class Program
{
    // The same placeholder as ClientSocket.send_key.
    private const string send_key = "YOUR_SEND_KEY";
    private static readonly byte[] send_key_buffer = Encoding.UTF8.GetBytes(send_key);

    private class Step
    {
        public string kind;     // "send", "wait", "close", "reset"
        public int opcode;
        public byte[] body;     // the whole body, opcode included
        public double seconds;
    }

    private class Client
    {
        public TcpClient tcp;
        public NetworkStream stream;
        public string name;
        public object sendLock = new object();
        public BlockingCollection<List<Step>> blocks = new BlockingCollection<List<Step>>();
    }

    private static readonly object outLock = new object();
    private static readonly object stateLock = new object();
    private static List<Step> connectBlock = new List<Step>();
    private static Dictionary<int, Queue<List<Step>>> onBlocks = new Dictionary<int, Queue<List<Step>>>();
    private static List<Client> clients = new List<Client>();

    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: GameServer SCRIPT [port=13356] [www-folder] [http-port=8085]");
            return 2;
        }
        int port = args.Length > 1 ? int.Parse(args[1]) : 13356;
        string www = args.Length > 2 ? args[2] : null;
        int httpPort = args.Length > 3 ? int.Parse(args[3]) : 8085;
        try
        {
            LoadScript(args[0]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        if (www != null)
        {
            StartHttp(Path.GetFullPath(www), httpPort);
        }
        Print("listening 127.0.0.1:" + port);
        new Thread(ReadConsole) { IsBackground = true }.Start();
        while (true)
        {
            TcpClient tcp = listener.AcceptTcpClient();
            Client client = new Client();
            client.tcp = tcp;
            client.tcp.NoDelay = true;
            client.stream = tcp.GetStream();
            client.name = tcp.Client.RemoteEndPoint.ToString();
            lock (stateLock)
            {
                clients.Add(client);
            }
            Print("connect " + client.name);
            client.blocks.Add(connectBlock);
            new Thread(() => RunBlocks(client)) { IsBackground = true }.Start();
            new Thread(() => ReadClient(client)) { IsBackground = true }.Start();
        }
    }

    private static void Print(string line)
    {
        lock (outLock)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }

    // ---- script ----

    private static void LoadScript(string path)
    {
        string[] lines = File.ReadAllLines(path);
        List<Step> block = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string where = path + ":" + (i + 1) + ": ";
            List<string> words = Tokenize(lines[i]);
            if (words.Count == 0)
            {
                continue;
            }
            if (words[0] == "connect" && words.Count == 1)
            {
                block = connectBlock;
            }
            else if (words[0] == "on" && words.Count == 2)
            {
                int opcode = ParseInt(words[1], where);
                block = new List<Step>();
                if (!onBlocks.ContainsKey(opcode))
                {
                    onBlocks[opcode] = new Queue<List<Step>>();
                }
                onBlocks[opcode].Enqueue(block);
            }
            else if (block == null)
            {
                throw new FormatException(where + "'" + words[0] + "' outside a 'connect' or 'on' block");
            }
            else
            {
                block.Add(ParseStep(words, where));
            }
        }
    }

    // Splits a line into words; drops the comment.
    private static List<string> Tokenize(string line)
    {
        List<string> words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i]))
            {
                i++;
                continue;
            }
            if (line[i] == '#')
            {
                break;
            }
            int start = i;
            while (i < line.Length && !char.IsWhiteSpace(line[i]))
            {
                i++;
            }
            words.Add(line.Substring(start, i - start));
        }
        return words;
    }

    private static Step ParseStep(List<string> words, string where)
    {
        Step step = new Step();
        step.kind = words[0];
        if (step.kind == "wait" && words.Count == 2)
        {
            if (!double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out step.seconds))
            {
                throw new FormatException(where + "'" + words[1] + "' is not a number of seconds");
            }
        }
        else if ((step.kind == "close" || step.kind == "reset") && words.Count == 1)
        {
        }
        else if ((step.kind == "send" || step.kind == "badkey") && words.Count >= 2)
        {
            step.opcode = ParseInt(words[1], where);
            ByteBuffer buffer = ByteBuffer.Allocate(64);
            buffer.WriteShort((short)step.opcode);
            for (int i = 2; i < words.Count; i++)
            {
                WriteValue(buffer, words[i], where);
            }
            step.body = buffer.ToArray();
        }
        else
        {
            throw new FormatException(where + "expected 'send OPCODE VALUE...', 'wait SECONDS', 'close' or 'reset'");
        }
        return step;
    }

    private static void WriteValue(ByteBuffer buffer, string word, string where)
    {
        int colon = word.IndexOf(':');
        if (colon < 0)
        {
            throw new FormatException(where + "value '" + word + "' has no 'type:'");
        }
        string type = word.Substring(0, colon);
        string text = word.Substring(colon + 1);
        string[] items = text.Length == 0 ? new string[0] : text.Split(',');
        switch (type)
        {
            case "byte":
                buffer.WriteByte((byte)ParseInt(text, where));
                break;
            case "bool":
                if (text != "true" && text != "false")
                {
                    throw new FormatException(where + "'" + word + "' is not bool:true or bool:false");
                }
                buffer.WriteBool(text == "true");
                break;
            case "short":
                buffer.WriteShort((short)ParseInt(text, where));
                break;
            case "int":
                buffer.WriteInt(ParseInt(text, where));
                break;
            case "str":
                buffer.WriteString(text);
                break;
            case "bytes":
                byte[] bytes = new byte[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    bytes[i] = (byte)ParseInt(items[i], where);
                }
                buffer.WriteByteArray(bytes);
                break;
            case "strs":
                buffer.WriteShort((short)items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    buffer.WriteString(items[i]);
                }
                break;
            default:
                throw new FormatException(where + "unknown value type '" + type + "'");
        }
    }

    private static int ParseInt(string text, string where)
    {
        try
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            throw new FormatException(where + "'" + text + "' is not a number");
        }
    }

    // ---- sending ----

    private static void RunBlocks(Client client)
    {
        try
        {
            foreach (List<Step> block in client.blocks.GetConsumingEnumerable())
            {
                RunSteps(block, new List<Client> { client });
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("send to " + client.name + " failed: " + e.Message);
            Drop(client);
        }
    }

    private static void RunSteps(List<Step> steps, List<Client> targets)
    {
        foreach (Step step in steps)
        {
            if (step.kind == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(step.seconds));
                continue;
            }
            foreach (Client client in targets)
            {
                if (step.kind == "close" || step.kind == "reset")
                {
                    if (step.kind == "reset")
                    {
                        client.tcp.Client.LingerState = new LingerOption(true, 0);
                        client.tcp.Client.Close();
                    }
                    Drop(client);
                }
                else
                {
                    Send(client, step);
                }
            }
        }
    }

    private static void Send(Client client, Step step)
    {
        // As ClientSocket.SendMessage: int length (4 + key + body), the key as a string, the body.
        string key = step.kind == "badkey" ? new string('0', 32) : MakeMd5L32(step.body);
        int length = step.body.Length + key.Length + sizeof(int);
        ByteBuffer frame = ByteBuffer.Allocate(length + sizeof(int));
        frame.WriteInt(length);
        frame.WriteString(key);
        frame.WriteBytes(step.body);
        byte[] bytes = frame.ToArray();
        lock (client.sendLock)
        {
            client.stream.Write(bytes, 0, bytes.Length);
        }
        Console.Error.WriteLine("sent " + step.opcode + " (" + step.body.Length + " bytes) to " + client.name);
    }

    private static string MakeMd5L32(byte[] body)
    {
        byte[] source = new byte[send_key_buffer.Length + body.Length];
        Buffer.BlockCopy(send_key_buffer, 0, source, 0, send_key_buffer.Length);
        Buffer.BlockCopy(body, 0, source, send_key_buffer.Length, body.Length);
        return Convert.ToHexString(MD5.HashData(source)).ToLowerInvariant();
    }

    private static void Drop(Client client)
    {
        lock (stateLock)
        {
            if (!clients.Remove(client))
            {
                return;
            }
        }
        Print("disconnect " + client.name);
        client.blocks.CompleteAdding();
        client.tcp.Close();
    }

    // ---- receiving ----

    private static void ReadClient(Client client)
    {
        List<byte> pending = new List<byte>();
        byte[] chunk = new byte[4096];
        try
        {
            while (true)
            {
                int read = client.stream.Read(chunk, 0, chunk.Length);
                if (read <= 0)
                {
                    break;
                }
                for (int i = 0; i < read; i++)
                {
                    pending.Add(chunk[i]);
                }
                if (!TakeMessages(client, pending))
                {
                    break;
                }
            }
        }
        catch (Exception)
        {
        }
        Drop(client);
    }

    // Takes every whole message off the front of pending; false when the framing is broken.
    private static bool TakeMessages(Client client, List<byte> pending)
    {
        byte[] data = pending.ToArray();
        int offset = 0;
        while (data.Length - offset >= 4)
        {
            int length = ReadBigEndianInt(data, offset);
            if (length < 8 || length > 10 * 1024 * 1024)
            {
                Print("bad length " + length);
                return false;
            }
            if (data.Length - offset - 4 < length)
            {
                break;
            }
            int keyLength = ReadBigEndianInt(data, offset + 4);
            if (keyLength < 0 || keyLength > length - 4)
            {
                Print("bad length " + length);
                return false;
            }
            string key = Encoding.UTF8.GetString(data, offset + 8, keyLength);
            byte[] body = new byte[length - 4 - keyLength];
            Array.Copy(data, offset + 8 + keyLength, body, 0, body.Length);
            offset += 4 + length;
            Receive(client, key, body);
        }
        pending.RemoveRange(0, offset);
        return true;
    }

    private static int ReadBigEndianInt(byte[] data, int offset)
    {
        return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
    }

    private static void Receive(Client client, string key, byte[] body)
    {
        if (key != MakeMd5L32(body))
        {
            Print("bad key");
            return;
        }
        if (body.Length < 2)
        {
            Print("recv ? " + Convert.ToHexString(body).ToLowerInvariant());
            return;
        }
        // The hex of an empty body is nothing, and then no space follows the opcode.
        int opcode = (short)((body[0] << 8) | body[1]);
        Print(("recv " + opcode + " " + Convert.ToHexString(body, 2, body.Length - 2).ToLowerInvariant()).TrimEnd());
        List<Step> block = null;
        lock (stateLock)
        {
            Queue<List<Step>> queue;
            if (onBlocks.TryGetValue(opcode, out queue) && queue.Count > 0)
            {
                block = queue.Dequeue();
            }
        }
        if (block != null)
        {
            try
            {
                client.blocks.Add(block);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    // ---- standard input ----

    private static void ReadConsole()
    {
        string line;
        int number = 0;
        while ((line = Console.In.ReadLine()) != null)
        {
            number++;
            try
            {
                List<string> words = Tokenize(line);
                if (words.Count == 0)
                {
                    continue;
                }
                Step step = ParseStep(words, "stdin:" + number + ": ");
                List<Client> targets;
                lock (stateLock)
                {
                    targets = new List<Client>(clients);
                }
                if (targets.Count == 0 && step.kind != "wait")
                {
                    Console.Error.WriteLine("no client connected");
                }
                RunSteps(new List<Step> { step }, targets);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
        // The end of standard input does not stop the server.
    }

    // ---- HTTP file server ----

    private static void StartHttp(string root, int port)
    {
        HttpListener http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        Print("http 127.0.0.1:" + port + " " + root);
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = http.GetContext();
                try
                {
                    Serve(context, root);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("http: " + e.Message);
                }
            }
        }) { IsBackground = true }.Start();
    }

    private static void Serve(HttpListenerContext context, string root)
    {
        HttpListenerResponse response = context.Response;
        string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
        bool inside = path.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        if (!inside || !File.Exists(path))
        {
            response.StatusCode = 404;
        }
        else
        {
            byte[] bytes = File.ReadAllBytes(path);
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        Console.Error.WriteLine("http " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + response.StatusCode);
        response.Close();
    }
}
