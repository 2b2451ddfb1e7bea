using System;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// One attribute per property, and derived classes inherit it, so an overriding property keeps
    /// the same definition name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class CeafPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the CeafPropertyAttribute class.
        /// </summary>
        /// <param name="definitionName">The property's definition name.</param>
        public CeafPropertyAttribute(string definitionName) : this(definitionName, false) {
            // Redundant with the chained constructor, which already checks for null and stores the
            // name.
            _definitionName = definitionName;
        }

        /// <summary>
        /// Initializes a new instance of the CeafPropertyAttribute class.
        /// </summary>
        /// <param name="definitionName">The property's definition name.</param>
        /// <param name="required">If the property is a required property.</param>
        public CeafPropertyAttribute(string definitionName, bool required) {
            if (definitionName == null) {
                throw new ArgumentNullException("definitionName");
            }

            _definitionName = definitionName;
            _required = required;
        }

        #region Public Members

        /// <summary>
        /// The setter takes null without a check, unlike the constructor.
        /// </summary>
        public string DefinitionName {
            get { return _definitionName; }
            set { _definitionName = value; }
        }

        public bool Required {
            get { return _required; }
            set { _required = value; }
        }

        #endregion

        #region Private Data Members

        private string _definitionName;
        private bool _required;

        #endregion
    }
}
