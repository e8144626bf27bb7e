using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    // The host: Unity's part. Registers the scenes, loads the menu, then plays the commands typed on standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int problems = 0;
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
                    problems++;
                Console.Error.WriteLine(type == LogType.Exception ? $"[{type}] {text}\n{stack}" : $"[{type}] {text}");
            };

            Boot();

            var player = new Player(Console.Out);
            player.Run(Console.In);
            Console.Error.WriteLine($"[Host] {problems} errors or exceptions logged");
            return 0;
        }

        // The game's start: the scenes as the build settings list them, then the first one.
        public static void Boot()
        {
            GameData data = GameData.Create();
            SceneManager.Register(MenuScene.Name, null, () => MenuScene.Build(data));
            SceneManager.Register(MainScene.Name, null, () => MainScene.Build(data));
            WorldScenes.Register(data);
            SceneManager.LoadScene(MenuScene.Name);
            Player.Frames(2);
        }
    }
}
