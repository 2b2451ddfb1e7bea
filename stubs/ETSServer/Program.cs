// Starts the machine-translation stand-in: ETSServer <port> <glossary file> [user password]
using System;

namespace ETSServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("usage: ETSServer <port> <glossary file> [user password]");
                return 2;
            }
            using (MachineTranslationServer server = new MachineTranslationServer(int.Parse(args[0]), args[1],
                args.Length == 4 ? args[2] : null, args.Length == 4 ? args[3] : null))
            {
                server.Start();
                Console.WriteLine("listening on http://127.0.0.1:{0}/ (Enter stops)", args[0]);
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
