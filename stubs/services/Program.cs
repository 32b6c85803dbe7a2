// Runs the services stand-in alone, from the launcher's folder (its data names the game's starting profile under Data/): `cd XamariniOSLauncher && dotnet run --project ../stubs/services -- ../stubs/services/services.json [port]`.
// Enter stops it; started in the background (no input), it serves until the process is ended.
using System;
using System.Threading;

namespace StandIn.Services
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new ServicesServer(args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 0 ? args[0] : null))
            {
                Console.WriteLine("services stand-in on " + server.BaseUrl + " (Enter stops it)");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}
