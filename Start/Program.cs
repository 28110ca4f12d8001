// The start's entry: runs the BackEnd server stand-in in-process and points the game at it (unless BACKEND_URL
// names another server), boots the game, then runs the typed commands from standard input until `quit`, the
// game's own quit (Application.Quit) or its end.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        BackendServer.Server server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BACKEND_URL")))
        {
            string setting = Environment.GetEnvironmentVariable("BACKEND_PORT");
            int port = string.IsNullOrEmpty(setting) ? 8089 : int.Parse(setting);
            server = new BackendServer.Server();
            server.Start(port);
            Environment.SetEnvironmentVariable("BACKEND_URL", "http://127.0.0.1:" + port + "/");
        }

        Game.Boot();
        string line;
        while (null != (line = Console.ReadLine()))
        {
            string output = Game.Command(line);
            if (null == output || Application.isQuit)
            {
                break;
            }
            if (output.Length > 0)
            {
                // the screen of a `show`, then a blank line
                Console.WriteLine(output.TrimEnd());
                Console.WriteLine();
            }
        }
        PlayerPrefs.Save();
        if (null != server)
        {
            server.Stop();
        }
    }
}
