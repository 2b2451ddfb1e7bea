using System.Globalization;
using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf language object type.
    /// </summary>
    public interface ICeafLanguage : ICeafObjectProxy
    {
        /// <summary>
        /// Gets the LCID for the.
        /// </summary>
        int LCID { get; }

        /// <summary>
        /// Gets the native culture info object.
        /// </summary>
        CultureInfo CultureInfo { get; }

        /// <summary>
        /// Gets the native region info object.
        /// </summary>
        RegionInfo RegionInfo { get; }
    }
}
