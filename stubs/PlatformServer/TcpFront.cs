// Part of the enterprise/TM server stand-in: the clients' net.tcp connections come in on the one
// port the server is started with, and each is handed on to the WCF listener of the service its
// preamble names (its "via": .../Discovery.svc, .../Business.svc, .../Stream.svc) once the preamble
// has arrived. Under Mono a WCF listener takes its connections one at a time and waits for each
// one's preamble before the next; a client that creates a channel already connects, so a channel
// made and never used (the client's discovery makes one per service) would hold up the service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PlatformServer
{
    internal sealed class TcpFront : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Func<string, int> _route;
        private readonly List<TcpClient> _open = new List<TcpClient>();

        /// <param name="route">The WCF listener's port for a via; 0 when no service has it.</param>
        /// <summary>Takes the port at once; connections are accepted from Start on.</summary>
        /// <param name="route">The WCF listener's port for a via; 0 when no service has it.</param>
        public TcpFront(int port, Func<string, int> route)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _route = route;
        }

        /// <summary>Ports of 127.0.0.1, all different, that nothing listens on now.</summary>
        public static int[] FreePorts(int count)
        {
            var probes = new List<TcpListener>();
            for (int i = 0; i < count; i++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                probes.Add(probe);
            }
            int[] ports = probes.ConvertAll(p => ((IPEndPoint)p.LocalEndpoint).Port).ToArray();
            probes.ForEach(p => p.Stop());
            return ports;
        }

        public void Start()
        {
            new Thread(Accept) { IsBackground = true, Name = "net.tcp front" }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_open)
            {
                foreach (TcpClient client in _open)
                {
                    client.Close();
                }
                _open.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Reads the preamble up to the via (records: version 0x00 major minor, mode 0x01 mode, via
        /// 0x02 length text), connects to the service's listener, and passes the bytes on both ways.
        /// </summary>
        private void Serve(TcpClient client)
        {
            TcpClient service = null;
            try
            {
                Track(client);
                NetworkStream input = client.GetStream();
                var preamble = new MemoryStream();
                Expect(input, preamble, 0x00);
                Copy(input, preamble, 2);
                Expect(input, preamble, 0x01);
                Copy(input, preamble, 1);
                Expect(input, preamble, 0x02);
                int length = 0;
                for (int shift = 0; ; shift += 7)
                {
                    int b = Copy(input, preamble, 1);
                    length |= (b & 0x7f) << shift;
                    if ((b & 0x80) == 0)
                    {
                        break;
                    }
                }
                byte[] via = new byte[length];
                for (int read = 0; read < length; )
                {
                    int n = input.Read(via, read, length - read);
                    if (n <= 0)
                    {
                        throw new EndOfStreamException();
                    }
                    read += n;
                }
                preamble.Write(via, 0, length);
                int port = _route(Encoding.UTF8.GetString(via));
                if (port == 0)
                {
                    return;
                }

                service = new TcpClient();
                service.Connect(IPAddress.Loopback, port);
                Track(service);
                NetworkStream output = service.GetStream();
                preamble.WriteTo(output);
                TcpClient other = service;
                var back = new Thread(() => Pump(other.GetStream(), input, client)) { IsBackground = true };
                back.Start();
                Pump(input, output, service);
                back.Join();
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                Close(client);
                Close(service);
            }
        }

        private static void Expect(Stream input, Stream preamble, int record)
        {
            if (Copy(input, preamble, 1) != record)
            {
                throw new IOException("Not a net.tcp preamble.");
            }
        }

        /// <summary>Copies count bytes; returns the last.</summary>
        private static int Copy(Stream input, Stream preamble, int count)
        {
            int b = -1;
            for (int i = 0; i < count; i++)
            {
                b = input.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                preamble.WriteByte((byte)b);
            }
            return b;
        }

        /// <summary>Passes bytes on until the source ends, then closes the receiving side.</summary>
        private void Pump(Stream from, Stream to, TcpClient toClient)
        {
            try
            {
                from.CopyTo(to);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                Close(toClient);
            }
        }

        private void Track(TcpClient client)
        {
            lock (_open)
            {
                _open.Add(client);
            }
        }

        private void Close(TcpClient client)
        {
            if (client == null)
            {
                return;
            }
            lock (_open)
            {
                _open.Remove(client);
            }
            client.Close();
        }
    }
}
