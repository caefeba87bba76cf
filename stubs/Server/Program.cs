// Runs the game server stand-in on its own (the Player starts one itself unless told to use this).
using System;
using System.Threading;

namespace StandIn.Server
{
    static class Program
    {
        static void Main(string[] args)
        {
            int.TryParse(Environment.GetEnvironmentVariable("STANDIN_SERVER_PORT"), out var port);
            using var server = new GameServer(port).Start();
            Console.WriteLine("game server stand-in on http://" + server.Address + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
