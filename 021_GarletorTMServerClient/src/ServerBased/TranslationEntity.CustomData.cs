/*
 * Property accessors that forward each name and value unchanged to the same-named member of
 * Entity. Conversion, missing properties and storage are all handled there. Object values use
 * IXmlSerializable with reader or writer settings that the caller supplies.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using BelroTec.Api.Data;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// The typed properties of a TM server entity, read and written on its object.
    /// </summary>
    public abstract partial class TranslationEntity<T>
    {
        public bool GetBit(string propertyName) { return Entity.GetBit(propertyName); }
        public bool[] GetBitArray(string propertyName) { return Entity.GetBitArray(propertyName); }
        public DateTime GetDateTime(string propertyName) { return Entity.GetDateTime(propertyName); }
        public DateTime[] GetDateTimeArray(string propertyName) { return Entity.GetDateTimeArray(propertyName); }
        public decimal GetDecimal(string propertyName) { return Entity.GetDecimal(propertyName); }
        public decimal[] GetDecimalArray(string propertyName) { return Entity.GetDecimalArray(propertyName); }
        public int GetInt32(string propertyName) { return Entity.GetInt32(propertyName); }
        public int[] GetInt32Array(string propertyName) { return Entity.GetInt32Array(propertyName); }
        public long GetInt64(string propertyName) { return Entity.GetInt64(propertyName); }
        public long[] GetInt64Array(string propertyName) { return Entity.GetInt64Array(propertyName); }
        /// <summary>
        /// TObject must be IXmlSerializable and have a public parameterless constructor.
        /// readerSettings is passed through for reading the XML.
        /// </summary>
        public TObject GetObject<TObject>(string propertyName, XmlReaderSettings readerSettings) where TObject : IXmlSerializable, new() { return Entity.GetObject<TObject>(propertyName, readerSettings); }
        public string GetString(string propertyName) { return Entity.GetString(propertyName); }
        public string[] GetStringArray(string propertyName) { return Entity.GetStringArray(propertyName); }
        /// <summary>
        /// The overload is picked by the argument's compile-time type. A bare null matches several
        /// reference-type overloads and does not compile without a cast such as (string[])null.
        /// </summary>
        public void SetProperty(string propertyName, decimal[] value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, long[] value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, int[] value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, bool[] value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, DateTime[] value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, string[] value) { Entity.SetProperty(propertyName, value); }
        /// <summary>
        /// This overload needs writerSettings as a third argument, so a two-argument call never
        /// binds to it.
        /// </summary>
        public void SetProperty<TObject>(string propertyName, TObject value, XmlWriterSettings writerSettings) where TObject : IXmlSerializable { Entity.SetProperty(propertyName, value, writerSettings); }
        /// <summary>
        /// There is no single int overload. SetProperty(name, 5) binds to the long overload,
        /// because long converts implicitly to decimal but not the other way round.
        /// </summary>
        public void SetProperty(string propertyName, decimal value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, long value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, bool value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, DateTime value) { Entity.SetProperty(propertyName, value); }
        public void SetProperty(string propertyName, string value) { Entity.SetProperty(propertyName, value); }
    }
}
