using System;
using System.IO;
using System.Linq;
using StandIn;
using StandIn.Player;
using StandIn.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the Player in process: a fresh data folder, a fresh server stand-in, and the
    /// game started on SCENE_START. Commands go through the Player's own host.
    /// </summary>
    public sealed class PlayerRun : IDisposable
    {
        readonly StringWriter m_Output = new StringWriter();
        public readonly GameServer Server;
        public Host Host { get; private set; }
        public readonly string DataFolder;

        public PlayerRun(params string[] variants)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "standin-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("STANDIN_DATA", DataFolder);
            Server = new GameServer();
            foreach (var v in variants)
            {
                var kv = v.Split('=');
                Server.Variants[kv[0]] = kv[1];
            }
            Server.Start();
            Net.SetHosts(Host.HostsFor(Server.Address));
            Host = new Host(m_Output);
        }

        /// <summary>Starts the game again on the same data folder and server, as a second launch does.</summary>
        public void Restart()
        {
            Host.End();
            Host = new Host(m_Output);
        }

        /// <summary>The api_names requested so far (content files left out).</summary>
        public string[] Apis => Server.Requests.Where(r => !r.StartsWith("GET ")).ToArray();

        /// <summary>The content files fetched so far.</summary>
        public string[] Fetched => Server.Requests.Where(r => r.StartsWith("GET ")).Select(r => r.Substring(4)).ToArray();

        /// <summary>Runs the command lines and returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            int start = m_Output.GetStringBuilder().Length;
            foreach (var l in lines) Host.Run(l);
            return m_Output.GetStringBuilder().ToString(start, m_Output.GetStringBuilder().Length - start);
        }

        public string Output => m_Output.ToString();

        /// <summary>The dump of the active objects under a path.</summary>
        public string Dump(string path = "") => Run("dump " + path);

        /// <summary>Runs the lines and fails the test when one of them failed.</summary>
        public string Must(params string[] lines)
        {
            int before = Host.Failures;
            var text = Run(lines);
            Assert.True(Host.Failures == before, text);
            return text;
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(DataFolder, true); } catch { }
        }
    }
}
