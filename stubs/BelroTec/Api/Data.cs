// Stand-in for the platform library BelroTec.Api (namespaces BelroTec.Api.Data and
// BelroTec.Api.DataContract.Ldap): the typed custom-data entity contract and the LDAP search result.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace BelroTec.Api.Data
{
    /// <summary>An entity whose properties are read and written by name, as typed values.</summary>
    public interface ICustomDataEntity
    {
        bool GetBit(string propertyName);
        bool[] GetBitArray(string propertyName);
        DateTime GetDateTime(string propertyName);
        DateTime[] GetDateTimeArray(string propertyName);
        decimal GetDecimal(string propertyName);
        decimal[] GetDecimalArray(string propertyName);
        int GetInt32(string propertyName);
        int[] GetInt32Array(string propertyName);
        long GetInt64(string propertyName);
        long[] GetInt64Array(string propertyName);
        T GetObject<T>(string propertyName, XmlReaderSettings readerSettings) where T : IXmlSerializable, new();
        string GetString(string propertyName);
        string[] GetStringArray(string propertyName);
        void SetProperty(string propertyName, decimal[] value);
        void SetProperty(string propertyName, long[] value);
        void SetProperty(string propertyName, int[] value);
        void SetProperty(string propertyName, bool[] value);
        void SetProperty(string propertyName, DateTime[] value);
        void SetProperty(string propertyName, string[] value);
        void SetProperty<T>(string propertyName, T value, XmlWriterSettings writerSettings) where T : IXmlSerializable;
        void SetProperty(string propertyName, decimal value);
        void SetProperty(string propertyName, long value);
        void SetProperty(string propertyName, bool value);
        void SetProperty(string propertyName, DateTime value);
        void SetProperty(string propertyName, string value);
    }
}

namespace BelroTec.Api.DataContract.Ldap
{
    /// <summary>The entries a directory search found.</summary>
    [DataContract(Namespace = "http://schemas.belrotec.example/2008/ldap")]
    public class LdapResultsEntity
    {
        public LdapResultsEntity()
        {
        }

        /// <summary>Reads the results from a directory reply.</summary>
        public LdapResultsEntity(XmlReader reader)
        {
            Results = new XmlDocument();
            Results.Load(reader);
        }

        /// <summary>The reply's results document.</summary>
        public XmlDocument Results { get; private set; }
    }
}

namespace BelroTec.Api.Data
{
    /// <summary>A database connection string read and built as key=value pairs.</summary>
    public class DatabaseConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
    {
        public DatabaseConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }
    }
}
