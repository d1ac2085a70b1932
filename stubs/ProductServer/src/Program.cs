// Stand-in for the product web API: starts it from the command line.
using System;
using System.Threading;

namespace ProductServer
{
    internal static class Program
    {
        /// <summary>
        /// ProductServer.exe PRODUCTS.json ACCESSCODE [PORT]
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("ProductServer.exe PRODUCTS.json ACCESSCODE [PORT]");
                return 1;
            }
            using (var server = new ProductWebApi(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 0))
            {
                Console.WriteLine("Product web API on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
