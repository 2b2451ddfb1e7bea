using System;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
	/// <summary>
	/// Defines a generic class for representing a Ceaf object that requires
	/// a local text record.
	/// </summary>
	public class LocalizedItem<T> : ILocalizedItem<T>
	{
		#region Fields

		private T _entity;
		private Int32? _localizedTextId;

		#endregion

		#region Constructors

		/// <summary>
		/// Overloaded.  Initializes a new LocalizedItem object.
		/// </summary>
		/// <param name="entity">Entity object to associate to localization.</param>
		public LocalizedItem(T entity) : this(entity, null)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new LocalizedItem object.
		/// </summary>
		/// <param name="entity">Entity object to associate to localization.</param>
        /// <param name="localizedTextId">LocalizedItem identifier.</param>
        public LocalizedItem(T entity, Int32? localizedTextId)
		{
			// Null is rejected only here; the Entity setter accepts null, and IsCeafObject then
			// throws.
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			_entity = entity;
            _localizedTextId = localizedTextId;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the underlying entity object for this localized object.
		/// </summary>
		public T Entity
		{
			get { return _entity; }
			set { _entity = value; }
		}

		/// <summary>
		/// Gets or sets the reference identifier to the localized information 
		/// contained within a record in a database localization table.
		/// </summary>
		public Int32? LocalTextId
		{
			get { return _localizedTextId; }
            set { _localizedTextId = value; }
		}

        /// <summary>
        /// Gets a value indicating whether this item is localized.
        /// </summary>
        public Boolean IsLocalized
        {
            get
            {
                // Localized means a text id is set, whatever its value, so 0 still counts as
                // localized.
                return _localizedTextId.HasValue;
            }
        }

        /// <summary>
		/// Gets a value indicating whether this item is a Ceaf object.
		/// </summary>
		public Boolean IsCeafObject
		{
		    get
		    {
		        if (_entity == null)
		        {
		            throw new InvalidOperationException("Cannot determine is ICeafObject on null entity.");
		        }

		        // Checks the declared type T, not the runtime type of the entity, matching the
		        // interface name case-insensitively and without its namespace.
		        return (typeof (T).GetInterface(typeof (ICeafObject).Name, true) != null);
		    }
		}
		#endregion
	}
}
