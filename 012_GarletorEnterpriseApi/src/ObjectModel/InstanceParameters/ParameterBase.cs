/*
 * Shared state for parameters and parameter definitions: the name, the CLR type, and the flags
 * that tell the XML readers and writers whether the value is an array and whether it serializes
 * itself through IXmlSerializable.
 */
using System;
using System.Xml.Serialization;
using static Garletor.Enterprise.Api.Factories.CeafManagers;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public abstract class ParameterBase
    {
        private bool _isIXmlSerializable;
        private Type _type;        
        private bool _isArray;

        protected ParameterBase() { }

        private ParameterBase(Type type)
        {
            _type = type;
            // The interface is looked up by its simple name, so a type is flagged when it
            // implements any interface called IXmlSerializable.
            if (_type.GetInterface("IXmlSerializable") != null)
            {
                _isIXmlSerializable = true;
            }
        }

        /// <summary>
        /// The type is stored and checked before the name is validated, and a null or empty name
        /// throws.
        /// </summary>
        protected ParameterBase(Type type, string name)
            : this(type)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = name;            
        }
        
        public bool IsIXmlSerializable
        {
            get { return _isIXmlSerializable; }
            protected set { _isIXmlSerializable = value; }
        }

        public string Name { get; set; }

        public bool IsArray
        {
            get { return _isArray; }
            set { _isArray = value; }
        }

        public Type Type
        {
            get { return _type; }
            protected set { _type = value; }
        }    
    }
}
