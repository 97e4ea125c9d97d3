// A replacement of the shop's API server, written for this project; it is not the real server.
using System;
using System.Threading;

namespace DorviNix.ApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8600;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ApiServer [port]");
                return 2;
            }
            using (ShopServer server = ShopServer.Start(port))
            {
                Console.WriteLine("shop API server replacement listening on " + server.BaseUrl);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
