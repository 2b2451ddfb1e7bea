namespace Garletor.TMServer.Entities
{
    using System;
    using Garletor.LanguagePlatform.Core;
    using Garletor.LanguagePlatform.TranslationMemory;

    /// <summary>
    /// Base class for all data contract objects that serialize information and operate on TM resources.
    /// </summary>
    /// <typeparam name="T">Type of TM resource (container, tm, etc).</typeparam>
    public abstract class TMDataContractContext<T> :
        Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITMObjectContext<T>
        where T : PersistentObject, new()
    {
        /// <summary>
        /// The wrapped TM object is created lazily by TMObject or supplied through SetTMObject.
        /// </summary>
        private T _instance;

        private bool _useCustomSerialization = false;

        #region Constructors
        protected TMDataContractContext(string ceafObjectType)
            : base(ceafObjectType)
        {

        }

        #endregion

        protected T TMObject
        {
            get
            {
                // The first read creates a default instance, so TMObject never returns null; the
                // setter, however, can still assign null.
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
            set { _instance = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether custom serialization should be used.
        /// </summary>
        /// <value><c>true</c> for custom implementation; otherwise, <c>false</c>.</value>
        public bool UseCustomSerialization
        {
            get { return _useCustomSerialization; }
            set { _useCustomSerialization = value; }
        }

        /// <summary>
        /// Helper for setting the TM object to be serialized / deserialized.
        /// </summary>
        /// <param name="tmObject">The TM object.</param>
        public void SetTMObject(T tmObject)
        {
            // Rejects null here, unlike the TMObject setter, so callers have a checked way to
            // replace the instance.
            if (tmObject == null)
            {
                throw new ArgumentNullException("tmObject");
            }
            _instance = tmObject;
        }

    }
}
