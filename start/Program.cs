// The host's part (what the Unity player does): builds scene 0 (GameConfig) and runs frames in real time,
// taking typed commands from standard input or from a file given as the argument.
//   dotnet run --project start -- [--set "CONFIG SET NAME"] [--data DIR] [--camera PNG-FILE] [COMMANDS-FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string set = null, data = null, file = null, camera = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--set" && i + 1 < args.Length) set = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--camera" && i + 1 < args.Length) camera = args[++i];
                else file = args[i];
            }
            Debug.Sink = s => { if (Environment.GetEnvironmentVariable("GAME_LOG") != null) Console.Error.WriteLine(s); };
            Host.Install();
            if (camera != null) CameraFile.Use(camera);
            Host.Configure(data, set);
            Host.Boot();
            var commands = new Commands(Console.Out, realTime: true);
            commands.Run(SceneTable.Scenes.Keys.First(), 30f);
            TextReader input = file != null ? new StreamReader(file) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!commands.Execute(line)) break;
            }
            return 0;
        }
    }
}
