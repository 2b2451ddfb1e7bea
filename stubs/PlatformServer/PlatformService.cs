// Part of the enterprise/TM server stand-in: the services the client reaches through WCF -
// IDiscoveryService (which service endpoints exist), IMessageService (handler messages, in the form
// GarletorEnterpriseMessaging's MessageFactory gives them: Action urn:Queue|Execute|Callback|Query,
// the handler name in the header "handler", the body by DataContractSerializer) and IStreamService
// (files kept in the server's data folder).
//
// Every message but a log-on must carry the identity ticket of a logged-on user in the header
// "sid"; the reply carries the renewed identity in the same header. A message without a valid
// ticket, or whose user has logged off (a log-off ends all of that user's log-ons), is refused
// with the fault subcode "loginexpired"; an unknown handler or a failed one with a
// PlatformServiceFault. The handler runs with the ticket's user as the thread's principal, so the
// platform's own permission checks (TMServerEntities' TMSecurityContext) apply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using BelroTec.Api.Security;
using BelroTec.Security;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.DataContract.Instance;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Services;
using Garletor.Enterprise.Messaging;

namespace PlatformServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class PlatformService : IDiscoveryService, IMessageService, IStreamService
    {
        private const string TicketHeader = "sid";
        private const string ReplyAction = "urn:QueryResponse";

        private readonly PlatformHost _host;
        private readonly UserDirectory _users;
        private readonly ObjectStore _objects;
        private readonly string _files;
        private readonly HashSet<Guid> _sessions = new HashSet<Guid>();
        private readonly Dictionary<string, Func<Message, object>> _handlers;

        public PlatformService(PlatformHost host, UserDirectory users, TranslationMemoryStore memories, string files)
        {
            _host = host;
            _users = users;
            _objects = new ObjectStore(users, memories);
            _files = files;
            _handlers = new Dictionary<string, Func<Message, object>>
            {
                { "logoninstance", LogOn },
                { "logoffinstance", m => LogOff() },
                { "keepalive", m => null },
                { "getinstanceuserpermissions", m => Xml(_users.GetPermissionsXml(m.GetBody<PermissionRequest>().UserId)) },
                { "getgenericinstancedata", m => Xml(_objects.Query(ReadQuery(m)).ToXml()) },
                { "ceaf.getobjectids", m => _objects.GetObjectIds(ReadQuery(m)) }
            };
            memories.AddHandlers(_handlers);
        }

        #region IDiscoveryService

        public List<ServiceEndpointInfo> GetServiceEndpoints()
        {
            return _host.Endpoints
                .Where(e => e.Contract.ContractType != typeof(IDiscoveryService))
                .Select(e => new ServiceEndpointInfo(e.Name, e.Address.Uri, TransferMode.Buffered, e.Contract.ContractType.FullName))
                .ToList();
        }

        #endregion

        #region IMessageService

        public void Execute(Message message)
        {
            Handle(message);
        }

        public void Queue(Message message)
        {
            Handle(message);
        }

        public void Callback(Message message)
        {
            Handle(message);
        }

        public void Fault(Message message)
        {
            Handle(message);
        }

        public Message Query(Message message)
        {
            object result = Handle(message);
            MessageVersion version = OperationContext.Current.IncomingMessageVersion;
            if (result == null)
            {
                return Message.CreateMessage(version, ReplyAction);
            }
            XmlDocument document = result as XmlDocument;
            if (document != null)
            {
                return Message.CreateMessage(version, ReplyAction, new XmlNodeReader(document.DocumentElement));
            }
            return Message.CreateMessage(version, ReplyAction, result);
        }

        /// <summary>
        /// Runs the message's handler as the user of its ticket (the thread's principal, so the
        /// platform's permission checks apply) and returns what it answers.
        /// </summary>
        private object Handle(Message message)
        {
            string handler = message.Headers.GetHeader<string>(MessageFactory.HandlerHeader, MessageFactory.HeaderNamespace);
            Func<Message, object> run;
            if (!_handlers.TryGetValue(handler, out run))
            {
                _host.Log(null, handler, "unknown handler");
                throw Fault(new NotSupportedException("No handler is named '" + handler + "'."), "unknownhandler");
            }

            GarletorIdentity identity = null;
            if (handler != "logoninstance")
            {
                identity = ReadTicket(message.Headers);
                if (identity == null)
                {
                    _host.Log(null, handler, "refused: no valid ticket");
                    throw Fault(new System.Security.SecurityException("The log-on has expired or was never made."), "loginexpired");
                }
                OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(TicketHeader, "", identity.ToXml()));
            }

            System.Security.Principal.IPrincipal previous = Thread.CurrentPrincipal;
            try
            {
                if (identity != null)
                {
                    Thread.CurrentPrincipal = new GarletorPrincipal(identity, _users.GetPermissionsXml(identity.Guid));
                    CurrentIdentity = identity;
                }
                object result = run(message);
                if (identity != null)
                {
                    _host.Log(identity.Name, handler, null);
                }
                return result;
            }
            catch (FaultException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _host.Log(identity == null ? null : identity.Name, handler, ex.Message);
                throw Fault(ex, "failed");
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
                CurrentIdentity = null;
            }
        }

        /// <summary>The identity of the message being handled on this thread.</summary>
        [ThreadStatic]
        internal static GarletorIdentity CurrentIdentity;

        /// <summary>The renewed identity of the message's ticket, or null when it has none, it has expired or its user logged off.</summary>
        private GarletorIdentity ReadTicket(MessageHeaders headers)
        {
            int index = headers.FindHeader(TicketHeader, "");
            if (index < 0)
            {
                return null;
            }
            try
            {
                var identity = new GarletorIdentity(headers.GetHeader<string>(index), true);
                lock (_sessions)
                {
                    return identity.IsAuthenticated && _sessions.Contains(identity.Guid) ? identity : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private object LogOn(Message message)
        {
            GarletorCredential credential = message.GetBody<GarletorCredential>();
            if (!string.Equals(credential.Instance, _users.Instance, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("No instance named '" + credential.Instance + "' is served.");
            }
            var identity = new GarletorIdentity(credential);
            if (identity.IsAuthenticated)
            {
                lock (_sessions)
                {
                    _sessions.Add(identity.Guid);
                }
            }
            _host.Log(credential.UserName, "logoninstance", identity.IsAuthenticated ? null : "refused: wrong user name or password");
            return identity;
        }

        private object LogOff()
        {
            lock (_sessions)
            {
                _sessions.Remove(CurrentIdentity.Guid);
            }
            return null;
        }

        private static ICeafQuery ReadQuery(Message message)
        {
            return CeafManagers.QueryManager.CreateQuery(message.GetReaderAtBodyContents());
        }

        private static XmlDocument Xml(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        private static FaultException<PlatformServiceFault> Fault(Exception ex, string subcode)
        {
            return new FaultException<PlatformServiceFault>(new PlatformServiceFault(ex.GetType()), new FaultReason(ex.Message),
                FaultCode.CreateSenderFaultCode(subcode, "http://www.platform.example/messaging"));
        }

        #endregion

        #region IStreamService

        public Stream OpenStream(string remoteFileName)
        {
            return File.OpenRead(FilePath(remoteFileName));
        }

        public Stream OpenStream(string remoteFileName, FileShare fileShare, FileOptions options)
        {
            return new FileStream(FilePath(remoteFileName), FileMode.Open, FileAccess.Read, fileShare, 4096, options);
        }

        public Stream OpenStream(string remoteFileName, FileShare fileShare, int bufferSize, FileOptions options)
        {
            return new FileStream(FilePath(remoteFileName), FileMode.Open, FileAccess.Read, fileShare, bufferSize, options);
        }

        /// <summary>Stores the file; one whose content does not have the hash sent with it is not kept.</summary>
        public void UploadStream(UploadStream upload)
        {
            string path = FilePath(upload.FileName);
            using (FileStream file = new FileStream(path, upload.FileReplace ? FileMode.Create : FileMode.CreateNew))
            {
                upload.FileStream.CopyTo(file);
            }
            if (upload.Md5Hash != null && !HashUtil.MD5HashEquals(path, upload.Md5Hash))
            {
                File.Delete(path);
                throw new InvalidDataException("The file " + upload.FileName + " did not arrive whole.");
            }
        }

        /// <summary>What the server holds under the name: a StreamCacheEntry, by DataContractSerializer.</summary>
        public Stream QueryStream(string remoteFileName)
        {
            string path = FilePath(remoteFileName);
            var entry = new StreamCacheEntry { LocalPath = path, Exists = File.Exists(path) };
            if (entry.Exists)
            {
                entry.Md5Hash = HashUtil.ComputeMD5Hash(path);
                entry.Size = new FileInfo(path).Length;
            }
            var stream = new MemoryStream();
            new System.Runtime.Serialization.DataContractSerializer(typeof(StreamCacheEntry)).WriteObject(stream, entry);
            stream.Position = 0;
            return stream;
        }

        public void Delete(string remoteFileName)
        {
            File.Delete(FilePath(remoteFileName));
        }

        /// <summary>
        /// A file of the server's files folder, by its name. (A client that keeps its user per
        /// service address sends the ticket to the message service only, so no ticket is asked.)
        /// </summary>
        private string FilePath(string remoteFileName)
        {
            Directory.CreateDirectory(_files);
            return Path.Combine(_files, Path.GetFileName(remoteFileName));
        }

        #endregion
    }
}
