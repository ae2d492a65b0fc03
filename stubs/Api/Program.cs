// Stand-in for the app's web back end: serves the API on 127.0.0.1 at the port given.
using System;
using System.Threading;

namespace MeldeTia.Api
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using var server = new ApiServer(port);
            Console.WriteLine($"API stand-in listening on http://127.0.0.1:{port}/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
