/*
 * Describes a unit of work exchanged between services: its routing and callback settings, error
 * details, attached objects, a query, status reports and a bag of named, typed values. Values are
 * read through typed Get methods and written through SetValue overloads keyed by name, with the
 * same access shape as the IParameters type of the Parameters property. Both ToXml and the
 * IXmlSerializable base let an activity be written as XML.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using BelroTec.Security;
    using Garletor.Enterprise.Api.ObjectModel;
    using Garletor.Enterprise.Api.Providers;
    using System;
    using System.Xml.Serialization;

    public interface IActivity : IXmlSerializable
    {
        bool BindToExecutionService { get; set; }

        bool CallbackGuarantee { get; set; }

        string CallbackHandler { get; set; }

        GARLETORServiceType CallbackServiceType { get; set; }

        string DefaultHandler { get; set; }

        /// <summary>
        /// The exception fields have getters only while IsError can be set, so through this
        /// interface a caller can flag an error but cannot fill in its message, source or stack.
        /// </summary>
        string ExceptionMessage { get; }

        string ExceptionSource { get; }

        string ExceptionStack { get; }

        string FaultHandler { get; set; }

        /// <summary>
        /// Only a getter is declared, unlike the settable GarletorResourceToken property, so
        /// presence can be checked here but not set.
        /// </summary>
        bool HasResourceToken { get; }

        bool IsError { get; set; }

        ICeafObjectCollection ObjectCollection { get; set; }

        /// <summary>
        /// IActivity has no ContainsParameter of its own; to test for a name before a typed Get,
        /// use ContainsParameter on this IParameters value.
        /// </summary>
        IParameters Parameters { get; set; }

        int Priority { get; set; }

        ICeafQuery Query { get; set; }

        Guid RelatesTo { get; set; }

        GarletorResourceToken GarletorResourceToken { get; set; }

        IStatusCollection StatusReports { get; set; }

        DateTime SubmitAfter { get; set; }

        Guid UniqueId { get; set; }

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

        T[] GetArray<T>(string name);

        /// <summary>
        /// There is no typed getter for resource tokens, so the only getters whose signatures can
        /// return them are GetValue&lt;T&gt;, GetArray&lt;T&gt;, GetObject&lt;T&gt; and
        /// GetObjectArray&lt;T&gt;.
        /// </summary>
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

        void SetValue<T>(string name, T[] value);

        /// <summary>
        /// Overloads resolve by C# rules. An int binds to SetValue(string, int) because a
        /// non-generic method wins a tie. A short has no exact non-generic match, so SetValue("n",
        /// (short)1) binds here with T as short. A bare null matches many reference-typed overloads
        /// and does not compile without a cast.
        /// </summary>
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
        /// Every class inherits a public ToString from object, so this member is satisfied without
        /// an override.
        /// </summary>
        string ToString();

        string ToXml();
    }
}
