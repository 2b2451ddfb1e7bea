/*
 * Writes an XML catalogue of the task types in an assembly. The path and AssemblyName overloads
 * load the assembly and hand it to the FileInfo overload, which opens the output file and wraps it
 * in an XmlWriter for the overload that walks the types. Each public, concrete type carrying
 * GarletorEnterpriseTaskAttribute becomes a Task element with its type name, concurrency, display
 * and batching settings and one Property element per public property. A misplaced Mandatory or
 * ExecutionResult marker stops the walk with an InvalidOperationException.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using Garletor.Enterprise.Api.DataContract.Platform;


namespace Garletor.Enterprise.TaskApi
{
	public class TaskReflector
	{

		public TaskReflector()
		{
		}

		/// <summary>
		/// Reflects the tasks passed in from the assembly at the specified path into the specified xml file.
		/// </summary>
		/// <param name="pathToAssembly">The full path to the task assmembly to reflect</param>
		/// <param name="outputPath">The outputPath to place the reflected assembly into</param>
		public void Reflect(string pathToAssembly, string outputPath)
		{
			if(pathToAssembly == null)
			{
				throw new ArgumentNullException("pathToAssembly");
			}

			if(outputPath == null)
			{
				throw new ArgumentNullException("outputPath");
			}

			FileInfo assemblyInfo = new FileInfo(pathToAssembly);
			FileInfo outputFile = new FileInfo(outputPath);

			if(assemblyInfo.Exists == false)
			{
				throw new FileNotFoundException(pathToAssembly);
			}

			// LoadFile loads this exact file rather than probing for it, and expects the full path
			// the parameter describes.
			Assembly assembly = Assembly.LoadFile(pathToAssembly);

			Reflect(assembly, outputFile);		
		}

		public void Reflect(AssemblyName assemblyName, string outputPath)
		{
			if(assemblyName == null)
			{
				throw new ArgumentNullException("assemblyName");
			}

			if(outputPath == null)
			{
				throw new ArgumentNullException("outputPath");
			}

			FileInfo outputFile = new FileInfo(outputPath);
			// Unlike the path overload, no file check is made; Load resolves the name through
			// normal runtime binding and throws if it cannot.
			Assembly assembly = Assembly.Load(assemblyName);

			Reflect(assembly, outputFile);
		}

		public void Reflect(Assembly taskAssembly, FileInfo outputFile)
		{
			// FileMode.Create replaces any existing file, and the nested usings dispose the writer
			// before the stream so the XML is flushed into it.
			using(FileStream stream = new FileStream(outputFile.FullName, FileMode.Create, FileAccess.Write))
			{
				using(XmlWriter writer = XmlWriter.Create(stream))
				{
					Reflect(taskAssembly, writer);
				}
			}
		}

		/// <summary>
		/// Reflects the tasks passed in from the assembly specified into an xml file
		/// </summary>
		/// <param name="taskAssembly">The assembly containing the task objects to reflect</param>
		/// <param name="writer">An <see cref="XmlWriter"/> object to write the task info</param>
		public void Reflect(Assembly taskAssembly, XmlWriter writer)
		{
			if(taskAssembly == null)
			{
				throw new ArgumentNullException("taskAssembly");
			}

			if(writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// GetTypes throws ReflectionTypeLoadException if any type cannot be loaded, before
			// anything is written to the writer.
			Type[] typeArray = taskAssembly.GetTypes();

			writer.WriteStartDocument();
			// The root is always written, so an assembly without task types yields an empty
			// TaskTypes element.
			writer.WriteStartElement(TaskXsd.NodeTaskTypes);

			for(int i = 0; i < typeArray.Length; i++)
			{
				Type type = typeArray[i];

				// IsPublic is false for nested types, even public ones, so only top-level public
				// types are considered.
				if(type.IsPublic == false)
				{
					continue;
				}

				// Passing true also returns attributes inherited from base classes where the
				// attribute type allows it.
				object[] customAttributes = type.GetCustomAttributes(true);

				if(customAttributes == null || customAttributes.Length == 0)
				{
					continue;
				}

				for(int j = 0; j < customAttributes.Length; j++)
				{
					if(customAttributes[j] is GarletorEnterpriseTaskAttribute)
					{
						// don't register abstract types
						if(type.IsAbstract)
						{
							break;
						}

						writer.WriteStartElement(TaskXsd.NodeTask);

						// The whole attribute array is passed so the helper can pick out the
						// concurrency, display and batching attributes; it must run first because
						// it writes the Task element's Type attribute, which has to come before
						// any child element.
						WriteTypeAttributeXml(type, writer, customAttributes);
						WritePropertyXml(type, writer);

						writer.WriteEndElement();
						// Breaking after the first marker writes each type once, even if the
						// marker appears twice.
						break;
					}
				}
			}

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

		private void WritePropertyXml(Type type, XmlWriter writer)
		{
			if(type == null)
			{
				throw new ArgumentNullException("type");
			}

			if(writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Public instance properties of base classes are listed too, such as EncryptedTicket
			// on BusinessTask subclasses.
			PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);

			writer.WriteStartElement(TaskXsd.NodeProperties);

			for(int i = 0; i < propertyInfos.Length; i++)
			{
                bool mandatory = (propertyInfos[i].GetCustomAttributes(typeof(MandatoryAttribute), true).Length > 0);
				bool executionResult = (propertyInfos[i].GetCustomAttributes(typeof(ExecutionResultAttribute), true).Length > 0);

				// Both checks run before the Property element starts, so a failing property writes
				// no element of its own.
				if(executionResult)
				{
					ValidateExecutionResultProperty(propertyInfos[i]);
				}

				if(mandatory)
				{
					ValidateMandatoryProperty(propertyInfos[i]);
				}

				writer.WriteStartElement(TaskXsd.NodeProperty);

				writer.WriteAttributeString(TaskXsd.AttributeName, propertyInfos[i].Name);
				// An interface or object property type has a null BaseType, so an empty base type
				// is written for such properties.
				writer.WriteAttributeString(TaskXsd.AttributeBaseType, propertyInfos[i].PropertyType.BaseType == null ? string.Empty : propertyInfos[i].PropertyType.BaseType.Name);
				// ToString gives the namespace-qualified name, such as System.Int32, while the
				// Task element holds the assembly-qualified name.
				writer.WriteAttributeString(TaskXsd.AttributeType, propertyInfos[i].PropertyType.ToString());
				writer.WriteAttributeString(TaskXsd.AttributeMandatory, mandatory.ToString());
				writer.WriteAttributeString(TaskXsd.AttributeExectionResult, executionResult.ToString());
				// CanWrite and CanRead report whether a set or get accessor exists at all, even a
				// non-public one; a get-only property is written as Input False, Output True.
				writer.WriteAttributeString(TaskXsd.AttributeInput, propertyInfos[i].CanWrite.ToString());
				writer.WriteAttributeString(TaskXsd.AttributeOutput, propertyInfos[i].CanRead.ToString());

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		private void ValidateExecutionResultProperty(PropertyInfo property)
		{
			// An ExecutionResult property must be readable, so a set-only property marked with it
			// throws here.
			if(property.CanRead == false)
			{
				throw new InvalidOperationException(string.Format(TaskStrings.IncorrectExecutionResultAttributeUsage, property.Name, property.DeclaringType.ToString()));
			}
		}

		private void ValidateMandatoryProperty(PropertyInfo property)
		{
			// A Mandatory property must be writable, so a get-only property marked Mandatory
			// throws, naming the property and its declaring type.
			if(property.CanWrite == false)
			{
				throw new InvalidOperationException(string.Format(TaskStrings.IncorrectMandatoryAttributeUsage, property.Name, property.DeclaringType.ToString()));
			}
		}

		private void WriteTypeAttributeXml(Type type, XmlWriter writer, object[] customAttributes)
		{
			if(type == null)
			{
				throw new ArgumentNullException("type");
			}

			if(writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if(customAttributes == null)
			{
				throw new ArgumentNullException("customAttributes");
			}

			writer.WriteAttributeString(TaskXsd.AttributeType, type.AssemblyQualifiedName);

			// Each matching attribute adds one child element in array order; attributes of other
			// types, including the task marker, are passed over.
			for(int i = 0; i < customAttributes.Length; i++)
			{
				if(customAttributes[i] is GarletorTaskConcurrencyAttribute)
				{
					GarletorTaskConcurrencyAttribute attribute = customAttributes[i] as GarletorTaskConcurrencyAttribute;

					writer.WriteStartElement(TaskXsd.NodeConcurrency);
					writer.WriteAttributeString(TaskXsd.AttributeAllow, attribute.SupportsConcurrency.ToString());
					writer.WriteAttributeString(TaskXsd.AttributeMax, attribute.MaximumInstances.ToString());
					writer.WriteEndElement();
				}
				else if(customAttributes[i] is GarletorTaskDescriptionAttribute)
				{
					GarletorTaskDescriptionAttribute attribute = customAttributes[i] as GarletorTaskDescriptionAttribute;

					writer.WriteStartElement(TaskXsd.NodeDisplay);
					writer.WriteAttributeString(TaskXsd.AttributeName, attribute.Name);
					writer.WriteAttributeString(TaskXsd.AttributeDescription, attribute.Description);
					writer.WriteEndElement();
				}
			    else if (customAttributes[i] is GarletorTaskFileBatchingAttribute)
			    {
                    GarletorTaskFileBatchingAttribute attribute = customAttributes[i] as GarletorTaskFileBatchingAttribute;

                    writer.WriteStartElement(TaskXsd.NodeBatching);
                    writer.WriteAttributeString(TaskXsd.AttributeMode, attribute.BatchMode.ToString());
                    writer.WriteEndElement();
                }
			}
		}
	}
}
