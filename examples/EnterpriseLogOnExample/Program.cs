// Example: EnterpriseLogOnExample <port> <instance> <user> <password>
// logs on to the enterprise server at 127.0.0.1:<port>, prints the users of the user's
// organization and logs off.
using System;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Client;
using Garletor.Enterprise.Providers;

namespace EnterpriseLogOnExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exit codes are 2 for a wrong argument count, 1 for a refused log-on and 0 after
            // logging off.
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: EnterpriseLogOnExample <port> <instance> <user> <password>");
                return 2;
            }
            // The port comes from the first argument through int.Parse, which throws on a
            // non-number; nothing here catches that.
            var connection = new ServerConnection { Instance = args[1], ConnectionRuntimeSecurityMode = ConnectionRuntimeSecurityMode.Substitution };
            connection.DefaultServerConnectionProfile = connection.AddServerConnectionProfile("local", "127.0.0.1", int.Parse(args[0]), false, ServerConnectionType.Tcp);

            try
            {
                connection.LogOn(args[2], args[3]);
            }
            catch (System.Security.SecurityException ex)
            {
                Console.WriteLine("log-on refused: {0}", ex.Message);
                return 1;
            }
            Console.WriteLine("logged on as {0}", connection.CurrentUserName);

            // ParentGuid of the current identity picks the organization, so this needs the log-on
            // above to have succeeded.
            IOrganization organization = Organization.Connect(connection, connection.CurrentIdentity.ParentGuid);
            foreach (IUser user in organization.UserManager.Users)
            {
                Console.WriteLine("user {0}", user.Username);
            }

            // LogOff is reached only when listing the users finished without an exception.
            connection.LogOff();
            Console.WriteLine("logged off");
            return 0;
        }
    }
}
