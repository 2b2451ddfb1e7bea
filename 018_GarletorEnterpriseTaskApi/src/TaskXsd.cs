/*
 * Holds the element and attribute names of the task catalogue XML, so the reflector and whatever
 * reads its output share one spelling.
 */
namespace Garletor.Enterprise.TaskApi
{
	public static class TaskXsd
	{
		public const string NodeBatching			= "Batching";
		public const string NodeDisplay				= "Display";
		public const string NodeConcurrency			= "Concurrency";
		public const string NodeProperties			= "Properties";
		public const string NodeProperty			= "Property";
		public const string NodeTaskTypes			= "TaskTypes";
		public const string NodeTask				= "Task";

		/// <summary>
		/// Some names serve several elements: Name appears on Property and Display, and Type holds
		/// an assembly-qualified name on Task but a property type name on Property.
		/// </summary>
		public const string AttributeAllow			= "Allow";
		public const string AttributeBaseType		= "BaseType";
		public const string AttributeCustomName		= "CustomName";
		public const string AttributeDescription	= "Description";
		public const string AttributeDirection		= "Direction";
		public const string AttributeMax			= "Max";
		public const string AttributeMode			= "Mode";
		public const string AttributeMandatory		= "Mandatory";
		public const string AttributeName			= "Name";
		public const string AttributeSystemName		= "SystemName";
		public const string AttributeType			= "Type";
		public const string AttributeExectionResult	= "ExecutionResult";
		public const string AttributeInput			= "Input";
		public const string AttributeOutput			= "Output";
	}
}
