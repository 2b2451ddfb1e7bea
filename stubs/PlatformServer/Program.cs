// Starts the enterprise/TM server stand-in:
//   PlatformServer <port> <users file> <data folder> [--instance <name>]
// or makes a server TM in a data folder (from tab-separated "source<TAB>target" lines):
//   PlatformServer create-tm <data folder> <container> <TM name> <source culture> <target culture> [<units file>]
using System;

namespace PlatformServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length >= 6 && args[0] == "create-tm")
            {
                int count = TranslationMemoryStore.Create(args[1], args[2], args[3], args[4], args[5], args.Length > 6 ? args[6] : null);
                Console.WriteLine("created {0}/{1} with {2} units", args[2], args[3], count);
                return 0;
            }
            if (args.Length != 3 && !(args.Length == 5 && args[3] == "--instance"))
            {
                Console.Error.WriteLine("usage: PlatformServer <port> <users file> <data folder> [--instance <name>]");
                Console.Error.WriteLine("       PlatformServer create-tm <data folder> <container> <TM name> <source culture> <target culture> [<units file>]");
                return 2;
            }
            using (var host = new PlatformHost(int.Parse(args[0]), args[1], args[2], args.Length == 5 ? args[4] : "main", Console.Out))
            {
                host.Start();
                foreach (var endpoint in host.Endpoints)
                {
                    Console.WriteLine("listening on {0}", endpoint.Address);
                }
                Console.WriteLine("(Enter stops)");
                if (Console.ReadLine() == null)
                {
                    // no console input (started in the background): serve until the process is ended
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
