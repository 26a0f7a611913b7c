/*
 * Gives each test a fresh copy of the example: its own temp data folder with level1.txt copied in,
 * the static state of the game classes reset, and console output caught in a StringWriter. The
 * constructor points Application.dataPath and PLAYERPREFS_PATH at that folder before starting the
 * scene; Run then passes each typed command to Example.Program.Run in turn, and Dispose restores
 * the console and deletes the folder. The static constructor sends HTTP through a local port
 * picked by FreePort, where StartServer launches the levels server. Tests run one at a time across
 * the whole assembly because this state is shared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BubbleShooter;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a scene of the example with its own data folder and PlayerPrefs file, runs typed
    /// commands and keeps what was printed. The engine is static, so tests run one at a time.
    /// </summary>
    public sealed class Game : IDisposable
    {
        /// <summary>
        /// Read once, before any Game points dataPath at a temp folder, so level1.txt is always
        /// copied from the example's own data.
        /// </summary>
        static readonly string Source = Application.dataPath;
        /// <summary>
        /// Port 0 lets the system pick a free port; the listener is closed at once so the server
        /// can bind that port later.
        /// </summary>
        public static readonly int ServerPort = FreePort();
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        static Game()
        {
            // .NET reads http_proxy before HTTP_PROXY, so both point at the levels server's port.
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ServerPort);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ServerPort);
            // Cleared so that no host is exempt from the proxy.
            Environment.SetEnvironmentVariable("no_proxy", null);
            Environment.SetEnvironmentVariable("NO_PROXY", null);
        }

        public Game(string scene, bool withLevelFiles = true)
        {
            Directory.CreateDirectory(Path.Combine(Data, "Resources", "Json"));
            if (withLevelFiles)
            {
                File.Copy(Path.Combine(Source, "Resources", "Json", "level1.txt"), Path.Combine(Data, "Resources", "Json", "level1.txt"));
            }
            // Reset before the scene starts, since these statics would otherwise carry over from
            // the last test.
            Application.dataPath = Data;
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Data, "prefs.txt"));
            GameHandler.CurrentLevelData = null;
            GameHandler.CurrentLevel = 0;
            GameHandler.BotTest = false;
            BotHandler.BotMoves = null;
            BotHandler.BotScores = null;
            LevelBuilderHandler.UserId = 0;
            Console.SetOut(output);
            // With a null scene the caller can set statics first and then start the scene, as the
            // bot test in GameTests does.
            if (scene != null)
            {
                Example.Program.Start(scene);
            }
        }

        public string Output
        {
            get { return output.ToString(); }
        }

        public void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Example.Program.Run(line);
            }
        }

        public static T Find<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        public void Dispose()
        {
            Console.SetOut(console);
            // Removes the whole folder, level files and prefs together.
            Directory.Delete(Data, true);
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Starts the levels server replacement on the port HTTP_PROXY names.</summary>
        public static Process StartServer()
        {
            // The test binaries sit in a folder such as bin/Debug/net10.0/, whose parent names the
            // build configuration (Debug here), so the server DLL is taken from the same
            // configuration.
            string config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            string dll = Path.GetFullPath(Path.Combine(Source, "..", "stubs", "LevelsServer", "bin", config, "net10.0", "LevelsServer.dll"));
            Process server = Process.Start(new ProcessStartInfo("dotnet", dll + " " + ServerPort) { RedirectStandardOutput = true });
            // Tries to connect up to 100 times, 100 ms apart, about ten seconds in all, and
            // returns once the port answers.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", ServerPort).Dispose();
                    return server;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("levels server did not start");
        }
    }
}
