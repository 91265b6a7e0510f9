// The game's start: the server stand-in on the proxy's address, the scene, then the player's
// commands, one a line, from standard input until its end or "quit".
using System;
using System.Net.Sockets;
using System.Text;

namespace GamePlayer
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            GameServer server = null;
            try
            {
                server = new GameServer(BestHTTP.HTTPManager.Proxy.Port);
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("The server stand-in could not start on " + BestHTTP.HTTPManager.Proxy + ": " + e.Message);
            }
            var player = new ScenePlayer();
            Console.Write(player.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim() == "") continue;
                Console.WriteLine("> " + line.Trim());
                Console.Write(player.Do(line));
            }
            server?.Dispose();
        }
    }
}
