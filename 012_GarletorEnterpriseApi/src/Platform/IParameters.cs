/*
 * A name-keyed bag of typed values that can be written as XML. Each Get method takes a name and
 * returns one value or one array of a fixed type, and each SetValue overload takes a name and a
 * value of one type. SetValue(IParameter) takes an entry that is already built, and
 * ContainsParameter lets callers test a name first.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using BelroTec.Security;
    using System;
    using System.Xml.Serialization;

    public interface IParameters : IXmlSerializable
    {
        bool[] GetBooleanArray(string name);

        bool GetBoolean(string name);

        long GetInt64(string name);

        int GetInt32(string name);

        T GetObject<T>(string name);

        GarletorObjectToken GetObjectToken(string name);

        T[] GetObjectArray<T>(string name);

        GarletorObjectToken[] GetObjectTokenArray(string name);

        double[] GetDoubleArray(string name);

        long[] GetInt64Array(string name);

        int[] GetInt32Array(string name);

        double GetDouble(string name);

        DateTime[] GetDateTimeArray(string name);

        DateTime GetDateTime(string name);

        string[] GetStringArray(string name);

        string GetString(string name);

        Guid[] GetGuidArray(string name);

        Guid GetGuid(string name);

        /// <summary>
        /// GetArray&lt;T&gt; and GetValue&lt;T&gt; cover types that have no dedicated getter, such
        /// as resource tokens, which have SetValue overloads but no typed Get.
        /// </summary>
        T[] GetArray<T>(string name);

        T GetValue<T>(string name);

        void SetValue(string name, bool[] value);

        void SetValue(string name, bool value);

        void SetValue(string name, long[] value);

        void SetValue(string name, long value);

        void SetValue(string name, double[] value);

        void SetValue(string name, double value);

        void SetValue(string name, DateTime[] value);

        void SetValue(string name, DateTime value);

        void SetValue(string name, string[] value);

        void SetValue(string name, string value);

        /// <summary>
        /// A string[] or Guid[] binds to its own non-generic overload. An array of any other
        /// element type, such as decimal[], binds to this form rather than
        /// SetValue&lt;T&gt;(string, T), because T[] is the more specific form once T is inferred
        /// as decimal.
        /// </summary>
        void SetValue<T>(string name, T[] value);

        void SetValue<T>(string name, T value);

        void SetValue(string name, Guid[] value);

        void SetValue(string name, Guid value);

        void SetValue(string name, int[] value);

        void SetValue(string name, int value);

        void SetValue(string name, GarletorObjectToken value);

        void SetValue(string name, GarletorResourceToken[] value);

        void SetValue(string name, GarletorObjectToken[] value);

        void SetValue(string name, GarletorResourceToken value);

        void SetValue(IParameter parameter);

        /// <summary>
        /// This is the only member that tests for a name without reading a value, so call it before
        /// a typed Get to branch on whether the name is present.
        /// </summary>
        bool ContainsParameter(string name);

        /// <summary>
        /// Returns the XML as a string, in addition to the reader and writer methods inherited from
        /// IXmlSerializable.
        /// </summary>
        string ToXml();
    }
}
