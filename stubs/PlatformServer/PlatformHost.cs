// Part of the enterprise/TM server stand-in: hosts the platform services on 127.0.0.1 under
// net.tcp://127.0.0.1:<port>/PlatformServices/ - Discovery.svc, and the two that discovery lists,
// Business.svc (messages) and Stream.svc - each on a NetTcpBinding without security, the binding
// that BelroTecSecurity's GarletorIdentityChannelFactory picks for a net.tcp address. The port
// takes the connections (TcpFront) and hands each to its service's own WCF listener, on a free port
// of 127.0.0.1. (Under Mono, endpoints that share a port also share its listening socket and take
// its connections in turn, whatever service a connection is for; so each service listens apart.)
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using Garletor.Enterprise.Api.Services;

namespace PlatformServer
{
    public sealed class PlatformHost : IDisposable
    {
        private readonly UserDirectory _users;
        private readonly TextWriter _log;
        private readonly ServiceHost _host;
        private readonly TcpFront _front;
        private readonly Dictionary<string, int> _ports = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <param name="usersFile">The users file (see UserDirectory).</param>
        /// <param name="dataFolder">The TM containers and TMs (see TranslationMemoryStore), and the stream service's files.</param>
        /// <param name="instance">The instance name a log-on must give.</param>
        /// <param name="log">Gets a line for each message handled; null logs nothing.</param>
        public PlatformHost(int port, string usersFile, string dataFolder, string instance, TextWriter log)
        {
            _users = new UserDirectory(instance, usersFile);
            _log = log;
            var memories = new TranslationMemoryStore(dataFolder, _users.OrganizationId);
            var service = new PlatformService(this, _users, memories, Path.Combine(dataFolder, "files"));

            _front = new TcpFront(port, via =>
            {
                int listener;
                return _ports.TryGetValue(new Uri(via).Segments[new Uri(via).Segments.Length - 1], out listener) ? listener : 0;
            });
            int[] listeners = TcpFront.FreePorts(3);
            _host = new ServiceHost(service);
            AddEndpoint(typeof(IDiscoveryService), port, "Discovery.svc", listeners[0]);
            AddEndpoint(typeof(IMessageService), port, "Business.svc", listeners[1]);
            AddEndpoint(typeof(IStreamService), port, "Stream.svc", listeners[2]);
        }

        private void AddEndpoint(Type contract, int port, string name, int listener)
        {
            var binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = 10240000;
            binding.ReaderQuotas.MaxArrayLength = 1024000;
            binding.ReaderQuotas.MaxStringContentLength = 1024000;
            _ports[name] = listener;
            _host.AddServiceEndpoint(contract, binding,
                new Uri(string.Format("net.tcp://127.0.0.1:{0}/PlatformServices/{1}", port, name)),
                new Uri(string.Format("net.tcp://127.0.0.1:{0}/PlatformServices/{1}", _ports[name], name))).Name = name;
        }

        internal IEnumerable<ServiceEndpoint> Endpoints
        {
            get { return _host.Description.Endpoints; }
        }

        public void Start()
        {
            _users.Register();
            _host.Open();
            _front.Start();
        }

        public void Dispose()
        {
            _front.Dispose();
            if (_host.State == CommunicationState.Opened)
            {
                _host.Close();
            }
            _users.Unregister();
        }

        /// <summary>One line per message: the user of its ticket, the handler, and what went wrong.</summary>
        internal void Log(string user, string handler, string problem)
        {
            if (_log == null)
            {
                return;
            }
            lock (_log)
            {
                _log.WriteLine("{0} {1}{2}", user ?? "-", handler, problem == null ? "" : ": " + problem);
                _log.Flush();
            }
        }
    }
}
