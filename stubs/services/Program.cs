// Runs the services stand-in alone: `dotnet run --project stubs/services [port]`.
using System;

namespace StandIn.Services
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new ServicesServer(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("services stand-in on " + server.BaseUrl + " (Enter stops it)");
                Console.ReadLine();
            }
        }
    }
}
