/*
 * Represents a .NET type as a type name plus a nested NetAssembly and builds the
 * assembly-qualified name that Type.GetType resolves. Create parses a five-part name into a new
 * NetType and its assembly, each with a fresh GUID. AssemblyQualifiedName composes the string on
 * first read and caches it, and both ToString and CreateType read through that cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class NetType : SystemEntity
    {
        /// <summary>
        /// Cache for AssemblyQualifiedName. Once filled it is never cleared, so later changes to
        /// Name or the assembly do not alter the returned string. It is not a data member, so a
        /// deserialized copy rebuilds it.
        /// </summary>
        private string _assemblyQualifiedName;

        private NetAssembly _netAssembly;

        public NetType()
        {

        }

        public NetType(Guid netTypeGuid) :
            base(netTypeGuid)
        {

        }

        //
        // Public
        //

        public static NetType Create(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                throw new ArgumentNullException("assemblyQualifiedName");
            }
            string[] strArray = assemblyQualifiedName.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray == null || strArray.Length != 5)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "NetType {0} is not fully qualified.", assemblyQualifiedName));
            }

            NetType type = new NetType(Guid.NewGuid());
            type.Name = strArray[0];
            // Reading NetAssembly creates the empty assembly, which then gets its own GUID,
            // separate from the type's.
            type.NetAssembly.UniqueId = new Guid?(Guid.NewGuid());
            type.NetAssembly.Name = strArray[1];
            // Key matching follows NetAssembly.Create: case-insensitive, any order, unknown keys
            // ignored, and the last duplicate wins.
            for ( int index = 2; index < 5; ++index )
            {
                if ( strArray[index].StartsWith("PublicKeyToken=", StringComparison.OrdinalIgnoreCase))
                {
                    type.NetAssembly.PublicKeyToken = strArray[index].Remove(0, 15);
                }
                else if ( strArray[index].StartsWith("Culture=", StringComparison.OrdinalIgnoreCase))
                {
                    type.NetAssembly.Culture = strArray[index].Remove(0, 8);
                }
                else if ( strArray[index].StartsWith("Version=", StringComparison.OrdinalIgnoreCase))
                {
                    type.NetAssembly.Version = strArray[index].Remove(0, 8);
                }
            }

            return type;
        }

        [DataMember]
        public string Name { get; set;  }

        [DataMember]
        public NetAssembly NetAssembly
        {
            get
            {
                if (this._netAssembly == null)
                {
                    this._netAssembly = new NetAssembly();
                }
                return this._netAssembly;
            }
            set
            {
                this._netAssembly = value;
            }
        }

        public string AssemblyQualifiedName
        {
            get
            {
                if ( _assemblyQualifiedName == null)
                {
                    if (Name == null)
                    {
                        throw new InvalidOperationException("Type Name name is null.");
                    }
                    // This checks the field, not the lazy property, so a NetType whose NetAssembly
                    // was never read or set throws here instead of getting an empty assembly.
                    if (_netAssembly == null)
                    {
                        throw new InvalidOperationException("Assembly is null.");
                    }

                    StringBuilder str = new StringBuilder();
                    // A Name that already starts with the assembly name, or contains a dot, is treated
                    // as namespace-qualified. Otherwise the assembly name is added as a prefix:
                    // "Worker" in "Acme.Tasks" becomes "Acme.Tasks.Worker, Acme.Tasks". The
                    // assembly Name must not be null here.
                    if (Name.StartsWith(_netAssembly.Name, StringComparison.OrdinalIgnoreCase) || Name.IndexOf('.') >= 0)
                    {
                        str.AppendFormat("{0}, {1}", Name, _netAssembly.Name);
                    }
                    else
                    {
                        str.AppendFormat("{0}.{1}, {2}", _netAssembly.Name, Name, _netAssembly.Name);
                    }
                    // Version, Culture and PublicKeyToken follow the same rules as
                    // NetAssembly.FullName.
                    if (_netAssembly.Version != null)
                    {
                        str.AppendFormat(CultureInfo.InvariantCulture, ", Version={0}", _netAssembly.Version);
                    }
                    str.AppendFormat(CultureInfo.InvariantCulture, ", Culture={0}", _netAssembly.Culture != null ? _netAssembly.Culture : "neutral");
                    if (_netAssembly.PublicKeyToken != null)
                    {
                        str.AppendFormat(CultureInfo.InvariantCulture, ", PublicKeyToken={0}", _netAssembly.PublicKeyToken);
                    }

                    _assemblyQualifiedName = str.ToString();
                }
                return _assemblyQualifiedName;
            }
        }

        /// <summary>
        /// Sealed, so every subclass prints the qualified name. Like AssemblyQualifiedName, it
        /// throws when Name or the assembly is missing.
        /// </summary>
        public sealed override string ToString()
        {
            return this.AssemblyQualifiedName;
        }

        public Type CreateType()
        {
            try
            {
                // With throwOnError true, a missing type raises an exception instead of returning
                // null. The four caught kinds are rewrapped as InvalidOperationException with the
                // qualified name as message, while others, such as FileNotFoundException for a
                // missing assembly, pass through.
                return Type.GetType(AssemblyQualifiedName, true);
            }
            catch (ArgumentNullException exception)
            {
                // ArgumentNullException must be caught before ArgumentException, from which it
                // derives; the reverse order does not compile.
                throw new InvalidOperationException(AssemblyQualifiedName, exception);
            }
            catch (TargetInvocationException exception2)
            {
                throw new InvalidOperationException(AssemblyQualifiedName, exception2);
            }
            catch (ArgumentException exception3)
            {
                throw new InvalidOperationException(AssemblyQualifiedName, exception3);
            }
            catch (TypeLoadException exception4)
            {
                throw new InvalidOperationException(AssemblyQualifiedName, exception4);
            }
        }
    }
}
