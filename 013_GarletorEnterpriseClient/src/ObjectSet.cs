using System;
using System.Collections;
using System.Collections.Generic;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// The business objects of one object type below an organization.
	/// </summary>
	internal abstract class ObjectSet<TBusiness, TProxy> : OrganizationBase, IObjectSet<TBusiness, TProxy>
		where TBusiness : IBusinessObjectProxy<TProxy>
		where TProxy : ICeafObjectProxy
	{
		protected ObjectSet(Organization organization, string ceafObjectType)
			: base(organization)
		{
			CeafObjectType = ceafObjectType;
		}

		/// <summary>
		/// Gets the CEAF object type of the set's objects.
		/// </summary>
		protected string CeafObjectType { get; private set; }

		public abstract IEnumerator<TBusiness> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Save(TBusiness businessObject)
		{
			Organization.SaveObject(businessObject);
		}

		public void Save(ICollection<TBusiness> businessObjects)
		{
			Organization.SaveObjects(businessObjects);
		}

		public void Delete(TBusiness businessObject)
		{
			Organization.DeleteObject<TBusiness>(businessObject);
		}

		public void Delete(ICollection<TBusiness> businessObjects)
		{
			Organization.DeleteObjects(businessObjects);
		}

		/// <summary>
		/// Applies the action to each object of the set and returns the objects.
		/// </summary>
		public List<TBusiness> ForEach(Action<TBusiness> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			var items = new List<TBusiness>(this);
			items.ForEach(action);
			return items;
		}

		public List<TBusiness> FindAll(Predicate<TBusiness> match)
		{
			return new List<TBusiness>(this).FindAll(match);
		}

		public TBusiness FindFirst(Predicate<TBusiness> match)
		{
			if (match == null)
			{
				throw new ArgumentNullException("match");
			}
			foreach (TBusiness item in this)
			{
				if (match(item))
				{
					return item;
				}
			}
			return default(TBusiness);
		}
	}
}
