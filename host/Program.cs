using System;
using System.IO;

namespace KitchenHost
{
    /// <summary>
    /// The start: `dotnet run --project host [-- --data FOLDER]`. Standard input is the touch
    /// screen, one command a line: click NAME, tap X Y, type NAME TEXT, wait SECONDS,
    /// screen. End of input quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, ".kitchen-data");
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data")
                    data = args[i + 1];
                else if (args[i] == "--clipboard")
                    UniClipboard.file = Path.GetFullPath(args[i + 1]);

            var host = new GameHost(Path.GetFullPath(data));
            host.start();
            string line;
            while ((line = Console.In.ReadLine()) != null)
                host.command(line);
            host.command("wait " + GameHost.ClickSeconds);
            UnityEngine.PlayerLoop.quit();
            return 0;
        }
    }
}
