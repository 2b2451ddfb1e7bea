/*
 * Adds instance session handling on top of MessageProvider: logon with credentials or anonymously,
 * logoff, keep-alive, archive and garbage-collection commands, and reading the current principal.
 * Queue and Query are sealed overrides that catch FaultException<PlatformServiceFault>, log it,
 * and either raise LogOnExpired or rethrow it. Every Queue and Query overload inherited from
 * MessageProvider ends in these overrides. When WcfChannelFactoryCache.ServiceIdentityMode is on,
 * a successful logon stores its principal per target address through
 * GarletorIdentitySingleUserClientMessageInspector; otherwise it stores it on
 * Thread.CurrentPrincipal. LogOff removes it the same way, and CurrentPrincipal reads it back.
 */
using System;
using System.Globalization;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using BelroTec.Api.Security;
using BelroTec.Networking;
using BelroTec.Security;
using BelroTec.Utilities.Logging;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.DataContract.Instance;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Factories;

namespace Garletor.Enterprise.Providers
{
    public abstract class InstanceProvider : MessageProvider, IInstanceProvider
    {
        /// <summary>
        /// Account name refused by the credential LogOn; the comparison ignores case, so "system"
        /// is refused too.
        /// </summary>
        private const string ACCOUNT_SYSTEM_USER = "SYSTEM";
        private readonly ILog _log = LogManager.GetLogger(typeof(InstanceProvider));
        private EventHandler<EventArgs> _logOnExpired;
        
        protected InstanceProvider() : base()
        {            
        }

        /// <summary>
        /// Sealed, so every inherited Queue overload, all of which end in this method, gets the
        /// fault handling below.
        /// </summary>
        public override sealed void Queue(Message message)
        {
            try
            {
                base.Queue(message);
            }
            catch (FaultException<PlatformServiceFault> serviceFault)
            {                
                LogServiceFault(serviceFault);
                // Only a fault whose subcode is "loginexpired" and which reaches at least one
                // LogOnExpired subscriber is swallowed; any other fault is rethrown after logging.
                HandleExpiredLogOn(serviceFault);
            }
        }

        /// <summary>
        /// Same handling as Queue, but a swallowed expired-logon fault yields null instead of a
        /// reply. Query&lt;TBody&gt;, for example, then throws ArgumentNullException in GetBodyAs.
        /// </summary>
        public override sealed Message Query(Message message)
        {
            try
            {
                return base.Query(message);
            }
            catch (FaultException<PlatformServiceFault> serviceFault)
            {
                LogServiceFault(serviceFault);
                HandleExpiredLogOn(serviceFault);
                return null;
            }                        
        }

        public ILog Log
        {
            get { return _log; }
        }

        public event EventHandler<EventArgs> LogOnExpired
        {
            // Synchronized accessors lock on this instance, so concurrent subscribe and
            // unsubscribe calls do not lose updates to the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _logOnExpired += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _logOnExpired -= value; }
        }

        protected bool OnLogonExpired()
        {
            // Copying the delegate first means a handler removed on another thread after the null
            // check cannot lead to a call on null.
            EventHandler<EventArgs> handler = this._logOnExpired;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        protected void HandleExpiredLogOn(FaultException<PlatformServiceFault> serviceFault)
        {
            // Example: a "loginexpired" subcode with one subscriber raises the event and returns
            // normally. The same fault with no subscribers, or a fault with any other subcode or
            // none, is thrown again.
            if (serviceFault.Code.SubCode != null && serviceFault.Code.SubCode.Name == "loginexpired")
            {
                if (!OnLogonExpired())
                {
                    throw serviceFault;
                }
            }
            else
            {
                throw serviceFault;
            }
        }

        protected void LogServiceFault(FaultException<PlatformServiceFault> serviceFault)
        {
            this._log.Error(String.Format(CultureInfo.InvariantCulture, "ServiceFault [{0}] occured at [{1}].", serviceFault.Detail.ExceptionType, serviceFault.Detail.ServerDate), serviceFault);
        }

        public void LogOff()
        {
            try
            {
                base.Execute("logoffinstance", null, null);                       
            }
            finally
            {
                // Runs in finally, so the local binding is cleared even when the logoffinstance
                // call fails.
                if (WcfChannelFactoryCache.ServiceIdentityMode)
                {
                    GarletorIdentitySingleUserClientMessageInspector.RemoveServicePrincipalBinding(this.ToAddress);
                }
                else
                {
                    Thread.CurrentPrincipal = null;
                }                 
            }
        }

        public void LogOn(string instance, string userName, string password)
        {
            if (String.IsNullOrEmpty(instance) || String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password))
            {
                throw new InvalidOperationException(Resources.ErrorInvalidCredentials);
            }

            if (userName.Equals(ACCOUNT_SYSTEM_USER, StringComparison.OrdinalIgnoreCase))
            {
                throw new FilteredExceptionMessage(Resources.ErrorInteractiveLogonForbidden);
            }

            // base.Query still dispatches to the sealed Query(Message) override, so an
            // expired-logon fault here can produce a null reply, which _logon rejects.
            _logon(base.Query("logoninstance", null, null, new GarletorCredential(instance, userName, password)));            
        }
        
        public void LogOn(string instance)
        {
            if (String.IsNullOrEmpty(instance))
            {
                throw new ArgumentNullException("instance");
            }
            try
            {
                _logon(base.Query("logonanon", null, null, instance));
            }
            catch (FaultException<PlatformServiceFault> serviceFault)
            {
                // Faults rethrown by the Query override arrive here. An "anon_unsupported" code
                // becomes a SecurityException whose state is that code name; other faults
                // propagate unchanged.
                if (serviceFault.Code.Name == "anon_unsupported")
                    throw new SecurityException(serviceFault.Message, null, serviceFault.Code.Name);
                else
                    throw;
            }
        }
        
        /// <summary>
        /// An authenticated identity is installed twice. The first principal has no permissions and
        /// is in place while the permissions query runs. It is then replaced by a principal built
        /// with the permission XML. A non-authenticated identity throws a SecurityException.
        /// </summary>
        private void _logon(Message logonResponse)
        {
            if (logonResponse == null)
            {
                throw new InvalidOperationException(Resources.ErrorBadLogOnResponse);
            }

            IGarletorIdentity identity = logonResponse.GetBody<GarletorIdentity>();
            if (identity == null)
            {
                throw new InvalidOperationException(Resources.ErrorIdentityNull);
            }

            if (identity.IsAuthenticated)
            {
                GarletorPrincipal principal = new GarletorPrincipal();              
                principal.SetNewIdentity(identity);

                if (WcfChannelFactoryCache.ServiceIdentityMode)
                {
                    GarletorIdentitySingleUserClientMessageInspector.AddServicePrincipalBinding(this.ToAddress, principal);
                }
                else
                {
                    Thread.CurrentPrincipal = principal;
                }
                
                // Permissions are requested by the identity's Guid; the whole reply body is loaded
                // and passed on as its outer XML string.
                Message myPermissions = base.Query("getinstanceuserpermissions", null, null, new PermissionRequest(identity.Guid));

                XmlDocument doc = new XmlDocument();
                doc.Load(myPermissions.GetReaderAtBodyContents());

                if (WcfChannelFactoryCache.ServiceIdentityMode)
                {
                    GarletorIdentitySingleUserClientMessageInspector.AddServicePrincipalBinding(this.ToAddress, new GarletorPrincipal(identity, doc.OuterXml));
                }
                else
                {
                    Thread.CurrentPrincipal = new GarletorPrincipal(identity, doc.OuterXml);
                }               
            }
            // Handle expired accounts
            else if (identity.PasswordExpired)
            {
                if (WcfChannelFactoryCache.ServiceIdentityMode)
                {
                    GarletorIdentitySingleUserClientMessageInspector.RemoveServicePrincipalBinding(this.ToAddress);
                }
                throw new SecurityException("Password expired", null, "expired");
            }
            else
            {               
                throw new SecurityException(Resources.ErrorAuthenticationFailed);
            }            
        }
        
        public void KeepAlive()
        {
            // The reply is discarded, but the call still goes through the Query override, so an
            // expired logon raises LogOnExpired.
            base.Query("keepalive", null, null);
        }

        public void Archive(string instance)
        {
            // An empty name throws ArgumentNullException just as null does.
            if (String.IsNullOrEmpty(instance))
            {
                throw new ArgumentNullException("instance");
            }

            base.Execute("archiveinstance", null, null, instance);
        }

        public void GarbageCollection(string instance)
        {
            if (String.IsNullOrEmpty(instance))
            {
                throw new ArgumentNullException("instance");
            }

            base.Execute("ceaf:gc", null, null, instance);
        }

        public IGarletorPrincipal CurrentPrincipal
        {
            get {
                // GarletorPrincipal.CurrentPrincipal wins when set; otherwise the binding stored
                // for this address is used. The "as" cast turns a principal of another type into
                // null.
                if (GarletorPrincipal.CurrentPrincipal != null)
                {
                    return GarletorPrincipal.CurrentPrincipal as GarletorPrincipal;
                }
                else if (this.ToAddress != null)
                {
                    return GarletorIdentitySingleUserClientMessageInspector.GetPrincipalForService(this.ToAddress) as GarletorPrincipal;
                }
                else
                {
                    return null;
                }
            }         
        }

        public IGarletorIdentity CurrentIdentity 
        {
            get
            {
                return this.CurrentPrincipal != null ? this.CurrentPrincipal.Identity as GarletorIdentity : null;
            }
        }

        public ICeafQueryManager CeafQueryManager
        {
            get { return CeafManagers.QueryManager; }
        }

        public ICeafObjectModelManager CeafObjectModelManager
        {
            get { return CeafManagers.ObjectModelManager; }
        }       
    }
}
