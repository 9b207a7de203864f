// Stands in for the game's own online server: starts Server on the prefix given (default http://127.0.0.1:5080/) and waits.
using System;
using System.Threading;

namespace GameServer {
    public static class Program {
        public static void Main(string[] args) {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            new Server().Start(prefix);
            Console.WriteLine("Game server listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
