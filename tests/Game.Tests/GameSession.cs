using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's server stand-in, run as its own process on a loopback port.</summary>
    public sealed class GameServer : IDisposable
    {
        readonly Process process;

        public int Port { get; }

        public GameServer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            process = GameSession.Launch("GameServer.dll", Port.ToString(), new Dictionary<string, string>());
            var ready = process.StandardOutput.ReadLine();
            Assert.Contains("listening", ready);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The game as a player starts it: its own process, its own fresh data folder, pointed at a
    /// server port. Commands go in on standard input; the screen and what the stand-ins print come
    /// back on standard output.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(60);
        readonly Process process;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        readonly StringBuilder errors = new StringBuilder();
        readonly StringBuilder log = new StringBuilder();

        public string DataFolder { get; }

        /// <summary>Everything the game printed so far, screens included.</summary>
        public string Log => log.ToString();

        public GameSession(int serverPort, string dataFolder = null)
        {
            DataFolder = dataFolder ?? NewDataFolder();
            process = Launch("Game.dll", "", new Dictionary<string, string>
            {
                ["GAME_DATA"] = DataFolder,
                ["http_proxy"] = "http://127.0.0.1:" + serverPort,
                ["no_proxy"] = "",
            });
            process.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) lines.CompleteAdding();
                else lines.Add(e.Data);
            };
            process.ErrorDataReceived += (_, e) =>
            {
                if (e.Data != null) lock (errors) errors.AppendLine(e.Data);
            };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// A data folder past the first launch and the research, signed in today unless told, with
        /// these PlayerPrefs ints (",\"Key\":1..."), this balance and these saved files (key, JSON).
        /// </summary>
        public static string Returning(string ints = "", string rmb = "1", string signed = null, params (string key, string json)[] saved)
        {
            var data = NewDataFolder();
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"ints\":{\"NewReward\":1,\"NewResearch\":1" + ints
                + "},\"floats\":{\"RMB\":" + rmb + "},\"strings\":{\"SiginDataTime\":\""
                + (signed ?? DateTime.Now.ToString(CultureInfo.InvariantCulture)) + "\"}}");
            foreach (var (key, json) in saved)
                if (json != null) File.WriteAllText(Path.Combine(data, key + ".json"), json);
            return data;
        }

        public static string NewDataFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        internal static Process Launch(string dll, string args, Dictionary<string, string> env)
        {
            var info = new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, dll)} {args}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
                UseShellExecute = false,
            };
            info.StandardInputEncoding = new UTF8Encoding(false);
            foreach (var pair in env) info.Environment[pair.Key] = pair.Value;
            return Process.Start(info);
        }

        /// <summary>Types the commands, one a line.</summary>
        public void Send(params string[] commands)
        {
            foreach (var c in commands) process.StandardInput.WriteLine(c);
            process.StandardInput.Flush();
        }

        /// <summary>Reads until a line holds the text; returns what was read.</summary>
        public string Until(string text)
        {
            var read = new StringBuilder();
            while (true)
            {
                Assert.True(lines.TryTake(out var line, Patience), $"no \"{text}\" in:\n{read}\nerrors:\n{errors}");
                log.AppendLine(line);
                read.AppendLine(line);
                if (line.Contains(text)) return read.ToString();
            }
        }

        /// <summary>Runs the commands, then shows the screen and returns it.</summary>
        public string Show(params string[] commands)
        {
            Send(commands);
            Send("show");
            var read = Until("==");
            while (!read.EndsWith("==" + Environment.NewLine) || !read.Contains("== ")) read += Until("==");
            return read.Substring(read.IndexOf("== ", StringComparison.Ordinal));
        }

        /// <summary>Runs the commands and returns what the game printed meanwhile, screens included.</summary>
        public string Run(params string[] commands)
        {
            var mark = "sync-" + Guid.NewGuid().ToString("N");
            Send(commands);
            Send(mark);
            var read = Until("unknown command: " + mark);
            return read.Substring(0, read.LastIndexOf("unknown command: ", StringComparison.Ordinal));
        }

        /// <summary>Whether the game ends by itself within the patience.</summary>
        public bool Ended => process.WaitForExit(Patience);

        /// <summary>Quits the game; it must end cleanly, without an error reported.</summary>
        public void Dispose()
        {
            if (!process.HasExited)
            {
                try { Send("quit"); } catch (IOException) { }
                if (!process.WaitForExit(60000)) process.Kill();
            }
            process.WaitForExit();
            lock (errors) Assert.DoesNotContain("error:", errors.ToString());
        }

        /// <summary>The lines of a screen that belong to one panel.</summary>
        public static string Panel(string screen, string name)
        {
            var start = screen.IndexOf("== " + name + Environment.NewLine, StringComparison.Ordinal);
            Assert.True(start >= 0, $"no panel {name} on the screen:\n{screen}");
            var end = screen.IndexOf("==", start + 3, StringComparison.Ordinal);
            return screen.Substring(start, end - start);
        }
    }
}
