/*
 * Wraps GenericTranslationProviderCascade<T> as a locally held cascade that also acts as a
 * security entity, adding an id, a name and a description for the file-based client. Each
 * IGenericTranslationProviderCascade<T> member is implemented explicitly and forwards to the
 * inherited base member, so list order, modes and change events all live in the base class. The
 * permission members grant everything and check nothing, and deletion always throws.
 * LocalTranslationProviderCascade closes the type over TranslationProviderCascadeEntry and adds an
 * Add overload that builds the entry from separate values.
 */
using System;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using System.ServiceModel;
using Garletor.LanguagePlatform.Core;
using Garletor.TMServer.Api;
using Garletor.TMServer.Entities;
using BelroTec.Api.Security;

namespace Garletor.TMServer.Client.FileBased
{
    /// <summary>
    /// The LocalTranslationProviderCascade used by the file base client API.
    /// </summary>
    public class GenericLocalTranslationProvideCascade<T> : GenericTranslationProviderCascade<T>, IGenericTranslationProviderCascade<T>, ISecurityEntity where T : TranslationProviderCascadeEntry
    {
        /// <summary>
        /// Constructs a LocalTranslationProviderCascade.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="languagePair"></param>
        public GenericLocalTranslationProvideCascade(Guid id, string name, LanguagePair languagePair)
            : base(languagePair)
		{
            // Fields are assigned directly here, so the setter checks on Id and Name do not run at
            // construction.
            _id = id;
            _name = name;
        }

        #region IEntity & IGenericTranslationProviderCascade wrapper members
        private Guid _id;
        public Guid Id
        {
            get 
            {
                return _id;
            }
            set 
            {
                // An empty Guid is rejected, so once a value is set through this property it is
                // never Guid.Empty.
                if (value == Guid.Empty)
                {
                    throw new ArgumentNullException("Guid");
                }
                _id = value;
            }
        }

        private string _name;
        public string Name
        {
            get 
            {
                return _name; 
            }
            set 
            {
                // Only null is rejected; an empty string is accepted as a name.
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }
                _name = value;
            }
        }

        private string _description;
        public string Description
        {
            // No value is set at construction, so this returns null until a description is
            // assigned.
            get 
            {
                return _description; 
            }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Description");
                }
                _description = value;
            }
        }

        public void Delete()
        {
            // Always throws, whatever the state of the cascade.
            throw new InvalidOperationException("You cannot delete a local translation provider cascade.");
        }

        public object GetAvailablePermissions()
        {
            // Returns null, so callers get no permission set for a local cascade.
            return null;
        }        

        public bool HasPermission(string role)
        {
            // Returns true for any role, including null.
            return true;
        }

        public void AssertPermission(string role)
        {
            //empty
        }

        /// <summary>
        /// Like the single-argument form, these assertion overloads return without throwing, so a
        /// caller's permission check always passes.
        /// </summary>
        public void AssertPermission(string s0, string s1) { }

        public void AssertViewPermission(string s0) { }

        public void AssertAddPermission() { }

        public void AssertDeletePermission() { }

        public void AssertEditPermission() { }


        //wrappers to conform to old interface
        void IGenericTranslationProviderCascade<T>.Clear()
        {
            // Explicit implementations are reached only through the interface; each forwards to
            // the inherited base member, so ordering and contents are kept in one place.
            base.Clear();
        }

        void IGenericTranslationProviderCascade<T>.MoveDown(int e)
        {
            base.MoveDown(e);
        }

        void IGenericTranslationProviderCascade<T>.MoveUp(int e)
        {
            base.MoveUp(e);
        }

        void IGenericTranslationProviderCascade<T>.RemoveAt(int e)
        {
            base.RemoveAt(e);
        }

        void IGenericTranslationProviderCascade<T>.Remove(T e)
        {
            base.Remove(e);
        }

        bool IGenericTranslationProviderCascade<T>.Contains(ITranslationProvider e)
        {
            return base.Contains(e);
        }

        bool IGenericTranslationProviderCascade<T>.Contains(T e)
        {
            return base.Contains(e);
        }

        int IGenericTranslationProviderCascade<T>.IndexOf(ITranslationProvider e)
        {
            return base.IndexOf(e);
        }

        int IGenericTranslationProviderCascade<T>.IndexOf(T e)
        {
            return base.IndexOf(e);
        }

        /// <summary>
        /// The whole array is handed to the base class; what replacing the entries means is decided
        /// there.
        /// </summary>
        void IGenericTranslationProviderCascade<T>.Update(T[] e)
        {
            base.Update(e);
        }

        T[] IGenericTranslationProviderCascade<T>.GetEnabledAvailableEntries()
        {
            return base.GetEnabledAvailableEntries();
        }

        int IGenericTranslationProviderCascade<T>.Count
        {
            get 
            {
                return base.Count;
            }
        }

        CascadeSearchMode IGenericTranslationProviderCascade<T>.SearchMode
        {
            get
            {
                // Reads and writes go to the base property, so a mode set through the interface is
                // the same one the base class uses.
                return base.SearchMode;
            }
            set
            {
                base.SearchMode = value;
            }
        }


        T IGenericTranslationProviderCascade<T>.this[int e]
        {
            // Read-only through the interface: entries are replaced through Update, Remove or
            // RemoveAt, not by index.
            get { return base[e]; }
        }

        CascadeUpdateMode IGenericTranslationProviderCascade<T>.UpdateMode
        {
            get
            {
                return base.UpdateMode;
            }
            set
            {
                base.UpdateMode = value;
            }
        }

        //event
        event EventHandler IGenericTranslationProviderCascade<T>.CascadeChanged
        {
            add
            {
                // Handlers subscribed through the interface are stored on the base event, so they
                // are raised whenever the base class raises CascadeChanged.
                base.CascadeChanged += value;
            }
            remove
            {
                base.CascadeChanged -= value;
            }
        }
        #endregion
    }

    /// <summary>
    /// LocalTranslationProviderCascade for 2012 interface.
    /// </summary>
    class LocalTranslationProviderCascade : GenericLocalTranslationProvideCascade<TranslationProviderCascadeEntry>, ITranslationProviderCascade, IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>
    {
        /// <summary>
        /// Constructs a LocalTranslationProviderCascade.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="languagePair"></param>
        public LocalTranslationProviderCascade(Guid id, string name, LanguagePair languagePair)
            : base(id, name, languagePair) { }

        #region Backwards compatiblity methods
        public void Add(ITranslationProvider provider, int providerPenalty, CascadeSearchInclusionMode mode)
        {
            // Wraps the three values in a new TranslationProviderCascadeEntry and passes it to the
            // single-entry Add, so both overloads add entries the same way.
            Add(new TranslationProviderCascadeEntry(provider, providerPenalty, mode));
        }
        #endregion

        #region ITranslationProviderCascade wrapper

        //specific wrappers
        int IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>.Count
        {
            // Because this class lists the closed interface again, these explicit members take the
            // place of the inherited ones for calls through
            // IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>; they forward to
            // the same base members.
            get
            {
                return base.Count;
            }
        }

        CascadeSearchMode IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>.SearchMode
        {
            get
            {
                return base.SearchMode;
            }
            set
            {
                base.SearchMode = value;
            }
        }

        TranslationProviderCascadeEntry IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>.this[int e]
        {
            get { return base[e]; }
        }


        CascadeUpdateMode IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>.UpdateMode
        {
            get
            {
                return base.UpdateMode;
            }
            set
            {
                base.UpdateMode = value;
            }
        }

        event EventHandler IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>.CascadeChanged
        {
            add
            {
                // Like the generic wrapper, this subscribes to the base event, so handlers added
                // through either interface see the same notifications.
                base.CascadeChanged += value;
            }
            remove
            {
                base.CascadeChanged -= value;
            }
        }
        #endregion
    }
}
