// Stand-in for the game's server (game.example): answers the time and accepts withdrawals over plain HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class Program
{
    record Withdrawal(string Id, string Key, string Rmb);

    static readonly List<Withdrawal> withdrawals = new List<Withdrawal>();

    static async Task Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"server: listening on 127.0.0.1:{port}");
        Console.Out.Flush();
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    static async Task Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.UTF8);
                string requestLine = await reader.ReadLineAsync();
                if (string.IsNullOrEmpty(requestLine)) return;
                // The headers are read and ignored; a GET has no body.
                string line;
                while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync())) { }

                var (status, body) = Answer(requestLine);
                var bytes = Encoding.UTF8.GetBytes(body);
                var head = $"HTTP/1.1 {status}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                await stream.WriteAsync(bytes);
                await stream.FlushAsync();
            }
            catch (IOException) { }
            catch (SocketException) { }
        }
    }

    static (string, string) Answer(string requestLine)
    {
        var parts = requestLine.Split(' ');
        if (parts.Length < 2 || parts[0] != "GET") return ("404 Not Found", "not found");
        string target = parts[1];
        // Absolute form (through a proxy): keep the path and query only.
        if (Uri.TryCreate(target, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            target = uri.PathAndQuery;
        int q = target.IndexOf('?');
        string path = q < 0 ? target : target.Substring(0, q);
        string query = q < 0 ? "" : target.Substring(q + 1);

        if (path.EndsWith("timestamp.action"))
            return ("200 OK", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
        if (path.EndsWith("withdraw.action"))
        {
            var p = Parse(query);
            var w = new Withdrawal(p.GetValueOrDefault("id", ""), p.GetValueOrDefault("key", ""), p.GetValueOrDefault("rmb", ""));
            lock (withdrawals)
            {
                withdrawals.Add(w);
                Console.WriteLine($"server: withdraw {w.Rmb} {w.Key} {w.Id}");
                Console.Out.Flush();
            }
            return ("200 OK", "ok");
        }
        return ("404 Not Found", "not found");
    }

    static Dictionary<string, string> Parse(string query)
    {
        var result = new Dictionary<string, string>();
        foreach (var pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
            string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            result[name] = value;
        }
        return result;
    }
}
