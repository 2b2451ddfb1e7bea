using System;
using System.Data.Common;
using System.Globalization;
using Garletor.Enterprise.Api.ObjectModel;
using BelroTec.Configuration.Spring;

namespace Garletor.Enterprise.ObjectModel
{
	/// <summary>
	/// Manages the creation/initialization of CEAF data belonging to the core data model.
	/// </summary>
	public class CeafCoreDataManager : ICeafDataManager
	{
		#region ICeafDataManager Members
		/// <summary>
		/// Creates an Implementation of the <see cref="T:ICeafDataTableHandler"/> that can handle the data
		/// defined in the data reader
		/// </summary>
		/// <param name="reader">An initialized open DbDataReader that contains CEAF data.</param>
		public ICeafDataTableHandler CreateDataTableHandler(DbDataReader reader)
		{
			// A reader with no rows yields null even when its first column names a known type, so
			// callers must handle a missing handler.
			if (reader.HasRows)
			{
				// The first column of the data reader for all of our DataTableHandlers ends in ':id' and is prefixed with
				// the CEAF DataType that the data Handler will handle.
				string dataColumn = reader.GetName(0);

				// The match is exact and case-sensitive on the first column name, for example
				// "Bit:id" selects BooleanDataTableHandler.
				switch (dataColumn)
				{
					// Info with Object Type
					case "Info:objType":
						return new InfoDataTableHandler();


					// Data:id rows
					case "Object:id":
						return new ObjectDataTableHandler();
					case "String:id":
						return new StringDataTableHandler();
					case "Integer:id":
						return new IntegerDataTableHandler();
					case "Bit:id":
						return new BooleanDataTableHandler();
					case "Date:id":
						return new DateDataTableHandler();
					case "Cost:id":
						return new CostDataTableHandler();
					case "RelatedObject:id":
						return new RelatedObjectDataTableHandler();


					// Metadata:id rows
					case "Definition:id":
						return new DefinitionDataTableHandler();
					case "ObjectType:id":
						return new ObjectTypeDataTableHandler();
					case "RelatedObjectType:id":
						return new RelatedObjectTypeDataTableHandler();
					case "PickList:id":
						return new PickListDataTableHandler();
					case "PickListOption:id":
						return new PickListOptionDataTableHandler();

					// Audit:id rows
					case "Audit:id":
						return new AuditDataTableHandler();

					// Tag:id rows
					case "Tag:id":
						return new TagDataTableHandler();

					// Validation:id rows
					case "Validation:id":
						return new ValidationDataTableHandler();
					case "ValidationParameter:id":
						return new ValidationParamDataTableHandler();

					// Custom Id rows
					case "Custom:id":
						return new CustomDataTableHandler();



					// Any unrecognised first column falls through to an extension manager looked
					// up by name in the Spring context.
					default:
						// If we did not find our core data row handler above then we want to allow any child data managers to create
						// any specialized handlers for their rows.  If the child data manager cannot handle the row an exception
						// is thrown.
						
						// First we need to find the data type to use to create the configured CEAF data manager.
						string dataType = reader.GetName(0);
						// The prefix before the first dot picks the configured bean, for example
						// "Sales.Order:id" resolves "Sales.CustomDataManager"; a name with no dot
						// uses the whole column name.
						string dataManager = String.Format(CultureInfo.InvariantCulture, "{0}.CustomDataManager", dataType.Split('.')[0]);

						// Then create the data manager
						ICeafDataManager customDataManager = AssemblySpringContextManager.GetObject<ICeafDataManager>(dataManager);

						// Ask the custom data manager to create the data table handler we need
						ICeafDataTableHandler customDataHandler = customDataManager.CreateDataTableHandler(reader);

						// Was this custom data mangager able to handle this data type?
						if (customDataHandler == null)
							throw new NotImplementedException(String.Format(CultureInfo.CurrentCulture,
							                                      Resources.DataTableHandlerException, reader.GetName(0)));

						// Return the custom data handler that was created from the custom data manager
						return customDataHandler;
				}
			}

			return null;
		}
		#endregion
	}
}
