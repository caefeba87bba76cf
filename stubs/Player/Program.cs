// The Player: starts the game (SCENE_START) on the engine stand-in with the server stand-in, and
// reads one command a line from standard input or from a file given with --script FILE.
// Settings: STANDIN_DATA (the data folder), STANDIN_HOSTS (use a server already running instead of
// starting one), STANDIN_SERVER_VARIANTS (which answers the server gives).
using System;
using System.IO;
using StandIn.Server;

namespace StandIn.Player
{
    static class Program
    {
        static int Main(string[] args)
        {
            TextReader input = Console.In;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--script" && i + 1 < args.Length) input = new StreamReader(args[++i]);

            GameServer server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_HOSTS")))
            {
                server = new GameServer().Start();
                Net.SetHosts(Host.HostsFor(server.Address));
            }
            try
            {
                var host = new Host(Console.Out);
                string line;
                while (!host.Ended && (line = input.ReadLine()) != null) host.Run(line);
                host.End();
                return host.Failures == 0 ? 0 : 1;
            }
            finally { server?.Dispose(); }
        }
    }
}
