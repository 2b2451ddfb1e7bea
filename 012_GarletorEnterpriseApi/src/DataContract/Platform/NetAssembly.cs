/*
 * Represents an assembly identity as separate name, version, culture and public key token strings
 * and converts between that form and a comma-separated full name. Create parses a four-part name
 * into a new entity with a fresh GUID. FullName rebuilds the string, and CreateAssemblyName hands
 * that string to the runtime's AssemblyName parser.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public sealed class NetAssembly : SystemEntity
    {
        public enum AssemblyType
        {
            Unknown,

            Task
        }

        public NetAssembly()
        {

        }

        public NetAssembly(Guid assemblyGuid)
            : base(assemblyGuid)
        {

        }

        //
        // Public
        //

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public string PublicKeyToken { get; set; }

        public string FullName
        {
            get
            {
                if (Name == null)
                {
                    throw new InvalidOperationException("Assembly name is null.");
                }
                StringBuilder str = new StringBuilder();

                str.Append(Name);
                if (Version != null)
                {
                    str.AppendFormat(CultureInfo.InvariantCulture, ", Version={0}", Version);
                }
                str.AppendFormat(CultureInfo.InvariantCulture, ", Culture={0}", Culture != null ? Culture : "neutral");
                if (PublicKeyToken != null)
                {
                    str.AppendFormat(CultureInfo.InvariantCulture, ", PublicKeyToken={0}", PublicKeyToken);
                }

                return str.ToString();
            }
        }

        //
        // Public methods
        //

        public static NetAssembly Create(string qualifiedName)
        {
            if (string.IsNullOrEmpty(qualifiedName))
            {
                throw new ArgumentNullException("qualifiedName");
            }
            // All spaces are stripped before splitting, including any inside values, and empty
            // entries are dropped, so a trailing comma does not count as a part.
            string[] strArray = qualifiedName.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray == null || strArray.Length != 4)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "NetAssembly {0} is not fully qualified.", qualifiedName));
            }

            NetAssembly assembly = new NetAssembly (Guid.NewGuid());
            assembly.Name = strArray[0];
            // Keys match case-insensitively in any order, and the Remove counts equal the prefix
            // lengths (15, 8, 8). An unknown key leaves its property null, a repeated key keeps
            // the last value, and PublicKeyToken=null yields the text "null".
            for ( int index = 1; index < 4; ++index )
            {
                if ( strArray[index].StartsWith("PublicKeyToken=", StringComparison.OrdinalIgnoreCase))
                {
                    assembly.PublicKeyToken = strArray[index].Remove(0, 15);
                }
                else if ( strArray[index].StartsWith("Culture=", StringComparison.OrdinalIgnoreCase))
                {
                    assembly.Culture = strArray[index].Remove(0, 8);
                }
                else if ( strArray[index].StartsWith("Version=", StringComparison.OrdinalIgnoreCase))
                {
                    assembly.Version = strArray[index].Remove(0, 8);
                }
            }

            return assembly;
        }

        public AssemblyName CreateAssemblyName()
        {
            return new AssemblyName(this.FullName);
        }
    }
}
