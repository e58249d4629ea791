using System;
using System.IO;
using KitchenHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kitchen.Tests
{
    /// <summary>
    /// Starts the game the way the host does, in a fresh data folder (or a given one, for a
    /// returning user), and drives it with the touch screen's commands.
    /// </summary>
    public sealed class TestGame
    {
        public readonly string dataPath;
        public readonly GameHost host;
        private readonly StringWriter _output = new StringWriter();

        public TestGame(string dataPath = null)
        {
            this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "kitchen-test-" + Guid.NewGuid().ToString("N"));
            host = new GameHost(this.dataPath, _output);
            host.start();
        }

        /// <summary>Runs touch-screen commands, one a line, and returns what they printed.</summary>
        public string run(params string[] commands)
        {
            var before = _output.ToString().Length;
            foreach (string c in commands)
                host.command(c);
            return _output.ToString().Substring(before);
        }

        public string screen()
        {
            return GameHost.screen();
        }
    }
}
