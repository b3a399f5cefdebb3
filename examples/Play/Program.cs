using System;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The start: runs the game server stand-in on a free loopback port (unless GAME_SERVER_URL is
    /// set), builds the scene and plays it from typed commands, one a line. With the argument
    /// "adligator" it plays the Adligator example scene instead.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameServer.Server server = null;
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url))
            {
                server = new GameServer.Server();
                url = server.Url;
            }
            EngineLoop.Reset(null);
            Console.WriteLine($"Game server {url}, data folder {Application.persistentDataPath}");

            var scene = args.Length > 0 && args[0] == "adligator" ? Scene.BuildAdligatorExample() : Scene.Build(url);
            var player = new Player(scene);
            player.Frames(1);
            string line;
            while ((line = Console.ReadLine()) != null && player.Command(line)) { }
            server?.Dispose();
            return 0;
        }
    }
}
