/*
 * Gives static, lazily created access to three managers resolved by interface type from the Spring
 * assembly context. Each property asks the context on first read and caches the result in a static
 * field shared across the application domain.
 */
using Garletor.Enterprise.Api.ObjectModel;
using BelroTec.Configuration.Spring;

namespace Garletor.Enterprise.Api.Factories
{
    /// <summary>
    /// Static manager of the Ceaf managers
    /// </summary>
    public static class CeafManagers
    {
        const string CEAF_QUERYMANAGER_SPRING_ID = "CeafQueryManager";
        const string CEAF_OBJECTMODELMANAGER_SPRING_ID = "CeafObjectModelManager";
        const string CEAF_COREDATAMANAGER_SPRING_ID = "CeafCoreDataManager";

        /// <summary>
        /// Cached instances are never reset, so these properties do not pick up a context change
        /// made after the first read.
        /// </summary>
        private static ICeafQueryManager _ceafQueryManager;
        private static ICeafObjectModelManager _ceafObjectModelManager;
        private static ICeafDataManager _ceafDataManager;

        /// <summary>
        /// Gets the <see cref="ICeafQueryManager"/>.
        /// </summary>
        public static ICeafQueryManager QueryManager
        {
            get
            {
                // A null result from GetObject is not cached, so the context is asked again on the
                // next read.
                if (_ceafQueryManager == null)
                {
                    _ceafQueryManager = AssemblySpringContextManager.GetObject<ICeafQueryManager>();
                }
                return _ceafQueryManager;
            }
        }

        /// <summary>
        /// Gets the <see cref="ICeafObjectModelManager"/>.
        /// </summary>
        public static ICeafObjectModelManager ObjectModelManager
        {
            get
            {
                if (_ceafObjectModelManager == null)
                {
                    // Same lazy pattern as QueryManager. An exception from GetObject propagates to
                    // the caller and leaves the field unchanged.
                    _ceafObjectModelManager = AssemblySpringContextManager.GetObject<ICeafObjectModelManager>();
                }
                return _ceafObjectModelManager;
            }
        }


        /// <summary>
        /// Gets the <see cref="ICeafDataManager"/>.
        /// </summary>
        public static ICeafDataManager DataManager
        {
            get
            {
                if (_ceafDataManager == null)
                {
                    _ceafDataManager = AssemblySpringContextManager.GetObject<ICeafDataManager>();
                }
                return _ceafDataManager;
            }
        }
    }
}
