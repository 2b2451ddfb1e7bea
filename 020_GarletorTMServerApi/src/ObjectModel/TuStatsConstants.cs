/*
 * Keys for the TU statistics custom data object: its type, name, description and total TU count
 * property.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    public static class TuStatsConstants
    {
        /// <summary>
        /// Defines the Tu Stats Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tustats";
        public const string Name = "objName";
        public const string Description = "objDesc";
        public const string TotalTuCount = "tustatsCount";

        /// <summary>
        /// A fixed instance name, a display string rather than a property key like the others.
        /// </summary>
        public const string TuStatsInstanceName = "TU Counter";
    }
}
