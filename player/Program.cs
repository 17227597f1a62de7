namespace Seldalia.Player
{
    using global::System;
    using global::System.Collections.Concurrent;
    using global::System.Linq;
    using global::System.Threading;
    using UnityEngine;

    /// <summary>
    /// The start: plays the engine's part. Registers the build list, makes the scene named on the
    /// command line active (InitScene by default), and runs the frame loop in real time until
    /// Application.Quit() or the end of standard input, taking one input command a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string sceneName = "InitScene";
            RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != "--platform") sceneName = args[i];
                else if (++i >= args.Length || !Enum.TryParse(args[i], true, out platform))
                {
                    Console.Error.WriteLine("usage: player [SceneName] [--platform NAME]");
                    return 2;
                }
            }

            Scenes.Setup(platform);
            int index = Scenes.IndexOf(sceneName);
            if (index < 0)
            {
                Console.Error.WriteLine("unknown scene: " + sceneName);
                return 2;
            }

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            EngineLoop.Start(index);
            var commands = new InputCommands();
            var clock = global::System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (!EngineLoop.IsQuitRequested)
            {
                Thread.Sleep(15);
                double now = clock.Elapsed.TotalSeconds;
                commands.BeforeFrame();
                EngineLoop.Step((float)(now - last));
                last = now;
                while (!commands.IsWaiting && lines.TryTake(out string line))
                {
                    Debug.Log("> " + line);
                    commands.Execute(line);
                }
                if (lines.IsCompleted && !commands.IsWaiting) Application.Quit();
            }
            return 0;
        }
    }
}
