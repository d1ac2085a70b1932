// Stand-in for the results REST API: starts it from the command line.
using System;
using System.Linq;
using System.Threading;

namespace ResultsApi
{
    internal static class Program
    {
        /// <summary>
        /// ResultsApi.exe RECEIVED.json PORT [HEADER=VALUE ...]
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("ResultsApi.exe RECEIVED.json PORT [HEADER=VALUE ...]");
                return 1;
            }
            var credentials = args.Skip(2).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a[1]);
            using (var server = new ResultsServer(args[0], credentials, int.Parse(args[1])))
            {
                Console.WriteLine("Results API on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
