using System.Collections.Generic;
using System.Globalization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using System;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// Used by BusinessObject layer to manage batch persistence over multiple objects.
	/// </summary>
	public class BusinessDataContext : IBusinessDataContext
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public BusinessDataContext()
		{
			// The parameterless constructor always starts with an empty container of its own.
			Container = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="collection">The underlying container to use as persistence layer.</param>
		/// <exception cref="ArgumentNullException">When collection is null.</exception>
		public BusinessDataContext(ICeafObjectCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			Container = collection;
		}

		/// <summary>
		/// Gets or sets the container associated with this instance.
		/// If this value is null, this instance is not valid for persistence and must 
		/// be set before attempting value persistence operations.
		/// </summary>
		public ICeafObjectCollection Container { get; set; }
		

		/// <summary>
		/// Returns true if the instance's persistence mechanism is null.
		/// </summary>
		public bool IsNull => Container == null;

		/// <summary>
		/// Tests if the Container contains any modified objects.
		/// </summary>
		public bool IsModified
		{
			get
			{
				if (Container != null)
				{
					if ((Container).NewObjects || (Container).NewDefinitions)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Creates an new underlying <see cref="ICeafObjectProxy"/> and returns a reference to 
		/// the new object within a type-safe wrapper.
		/// </summary>
		/// <typeparam name="TProxy"></typeparam>
		/// <param name="objectType">The object type id of the underlying object proxy.</param>
		/// <returns>A new <see cref="TProxy"/> object.</returns>
		public TProxy CreateProxy<TProxy>(string objectType) where TProxy : ICeafObjectProxy
		{
			if (String.IsNullOrEmpty(objectType))
			{
				throw new ArgumentNullException("objectType");
			}
			// A context whose container was set to null gets a new empty one, so creating a proxy
			// never fails for lack of a container.
			if (IsNull)
			{
				Container = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
			}
			return Container.CreateObject<TProxy>(objectType);
		}
		/// <summary>
		/// Asserts that all business objects belong to the same organization.
		/// </summary>
		/// <typeparam name="T">Type which implements <see cref="IBusinessObject"/>.</typeparam>
		/// <param name="businessObjects">The collection of business objects to test organization affinity against.</param>
		/// <param name="organizationId">The business objects expected organization to test against.</param>
		/// <param name="throwException">True to raise an exception when an object does not meet criteria.</param>
		public static bool AssertOrganizationAffinity<T>(ICollection<T> businessObjects, Guid organizationId, bool throwException) where T : IBusinessObject
		{
			if (businessObjects == null)
			{
				throw new ArgumentNullException("businessObjects");
			}
			bool result = true;
			// The check stops at the first object that fails. With throwException set to true, the
			// failing object throws instead.
			foreach (T businessObject in businessObjects)
			{
				IBusinessObject itemRef = businessObject;
				if (!AssertOrganizationAffinity(itemRef, organizationId, throwException))
				{
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Asserts that all business objects belong to the same organization.
		/// </summary>
		/// <param name="businessObject">The business object to test organization affinity against.</param>
		/// <param name="organizationId">The business objects expected organization to test against.</param>
		/// <param name="throwException">True to raise an exception when an object does not meet criteria.</param>
		/// <exception cref="InvalidOperationException">
		/// When <see cref="IBusinessObject.OrganizationId"/> or <see cref="IBusinessObject.ParentId"/> does not equal <paramref name="organizationId"/>.
		/// </exception>
		public static bool AssertOrganizationAffinity(IBusinessObject businessObject, Guid organizationId, bool throwException)
		{
			if (businessObject == null)
			{
				throw new ArgumentNullException("businessObject");
			}
			bool result = true;

			// Both the organization id and the parent id must equal organizationId. If the first
			// check fails and throws, the parent id is never checked.
			if (!AssertAreEqual(businessObject.OrganizationId, organizationId, throwException, String.Format(CultureInfo.CurrentCulture, ClientStrings.ErrorOrgIdNotEqual, businessObject.Id, "{0}", "{1}")))
			{
				result = false;
			}

			if (!AssertAreEqual(businessObject.ParentId, organizationId, throwException, String.Format(CultureInfo.CurrentCulture, ClientStrings.ErrorOrgParentIdNotEqual, businessObject.Id, "{0}", "{1}")))
			{
				if (result)
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Tests if two guids are equal.
		/// </summary>
		/// <param name="left">First guid to compare.</param>
		/// <param name="right">Second guid to compare.</param>
		/// <param name="throwException">True to raise an exception when Guids are not equal.</param>
		/// <param name="messageFormat">Optional exception message format.</param>
		public static bool AssertAreEqual(Guid left, Guid right, bool throwException, string messageFormat)
		{
			if (left != right)
			{
				if (throwException)
				{
					string message = null;
					if (!String.IsNullOrEmpty(messageFormat))
					{
						message = messageFormat;
					}
					else
					{
						message = ClientStrings.MessageAssertGuidsAreEqual;
					}
					// Only left and right are passed to the format, so a custom messageFormat may
					// use just {0} and {1}.
					throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, message, left, right));
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks if all business objects with the specified organization share the 
		/// same container context.
		/// </summary>
		/// <typeparam name="T">Type which implements <see cref="IBusinessObject"/>.</typeparam>
		/// <param name="businessObjects">The collection of business objects to test with.</param>
		/// <param name="throwException">True to raise an exception when an object does not meet criteria.</param>
		/// <exception cref="InvalidOperationException">When an object's context container is null 
		/// and/or when the collections's containers do not have matching reference hash codes.</exception>
		public static bool AssertContainerReferencesAreEqual<T>(ICollection<T> businessObjects, bool throwException) where T : IBusinessObject
		{
			if (businessObjects == null)
			{
				throw new ArgumentNullException("businessObjects");
			}
			// The value -1 marks that no hash has been taken yet. A container whose hash is -1
			// would reset this marker, so the next container would be taken as the new reference.
			int allowedHash = -1;
			foreach (T businessObject in businessObjects)
			{
				IBusinessObject itemRef = businessObject;
				if (itemRef.Context.Container == null)
				{
					throw new InvalidOperationException(ClientStrings.ErrorNullContainerContext);
				}
				if (allowedHash == -1)
				{
					// Containers are compared by their hash codes, so two different containers
					// with equal hashes pass the check.
					allowedHash = (itemRef.Context.Container).GetHashCode();
				}
				else if ((itemRef.Context.Container).GetHashCode() != allowedHash)
				{
					if (throwException)
					{
						throw new InvalidOperationException(ClientStrings.ErrorContainersNotEqualForBatch);
					}
					// A null container throws whatever throwException is set to. Only a mismatch
					// respects the flag.
					return false;
				}
			}
			return true;
		}
	}
}
