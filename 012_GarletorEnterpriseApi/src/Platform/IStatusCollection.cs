/*
 * A serializable collection of status reports that adds read-only access by position and a lookup
 * of one report by a Guid.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public interface IStatusCollection : ICollection<IStatusReport>, IEnumerable<IStatusReport>, IEnumerable, IXmlSerializable
    {
        IStatusReport GetTaskStatusReport(Guid activatorId);

        /// <summary>
        /// Only a getter is declared, so reports are added and removed through the
        /// ICollection&lt;IStatusReport&gt; members.
        /// </summary>
        IStatusReport this[int index] { get; }
    }
}
