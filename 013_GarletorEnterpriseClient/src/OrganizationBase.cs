using System;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// Base of the parts of an organization's client (its managers and object sets).
	/// </summary>
	internal abstract class OrganizationBase
	{
		protected OrganizationBase(Organization organization)
		{
			if (organization == null)
			{
				throw new ArgumentNullException("organization");
			}
			Organization = organization;
		}

		/// <summary>
		/// Gets the organization this part belongs to.
		/// </summary>
		protected Organization Organization { get; private set; }
	}
}
