using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Defines the data context which holds the objects used by business objects.
    /// </summary>
    public interface IBusinessDataContext
    {
        /// <summary>
        /// Gets or sets the collection of objects managed by the current data context.
        /// </summary>
        ICeafObjectCollection Container { get; set; }

        /// <summary>
        /// A boolean value indicating whether the data context is null.
        /// </summary>
        bool IsNull { get; }

        /// <summary>
        /// A boolean value indicating whether any entity in the context has unsaved changes
        /// </summary>
        bool IsModified { get; }

        /// <summary>
        /// Creates a new proxy instance of the specified object type.
        /// </summary>
        /// <typeparam name="TProxy">The proxy type to create.</typeparam>
        /// <param name="objectType">The Ceaf object entity type.</param>
        /// <returns>The created proxy.</returns>
        TProxy CreateProxy<TProxy>(string objectType) where TProxy : ICeafObjectProxy;

    }
}
