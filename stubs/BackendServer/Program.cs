// Stand-in for the BackEnd game server: runs the server stand-in (Server.cs) on 127.0.0.1, port from the setting
// BACKEND_PORT (default 8089), until the end of standard input or Ctrl-C.
using System;

namespace BackendServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string setting = Environment.GetEnvironmentVariable("BACKEND_PORT");
            int port = string.IsNullOrEmpty(setting) ? 8089 : int.Parse(setting);

            Server server = new Server();
            server.Start(port);
            Console.WriteLine("BackEnd server stand-in on http://127.0.0.1:" + port + "/ (until end of input or Ctrl-C)");
            while (Console.ReadLine() != null)
            {
            }
            server.Stop();
        }
    }
}
