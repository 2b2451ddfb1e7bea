/*
 * Wraps a name together with either one value of T or a list of T values, and converts that pair
 * to and from a Parameter XML element. The list field doubles as the mode flag: once it exists the
 * parameter counts as an array, so the array constructor, the Items getter and ReadXml with
 * isArray true all switch it on. WriteXml picks one of three encodings from T: IXmlSerializable,
 * data contract, or plain text from _toText. ReadXml hands each Value element to _readValue, which
 * picks a parser by the type named in the element's type attribute.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Globalization;

using BelroTec.Utilities;
using BelroTec.Security;
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Api.ObjectModel;
using static Garletor.Enterprise.Api.Factories.CeafManagers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
	/// <summary>
	/// Named parameter of type T holding a single value or an array of values, with <see cref="WriteXml"/> and <see cref="ReadXml"/> support.
	/// </summary>
	public sealed class Parameter<T> : IParameter, IXmlSerializable
	{
		/// <summary>
		/// Holds the payload only while the parameter is not an array; once _items exists, WriteXml
		/// and ParameterValue ignore it.
		/// </summary>
		private T _value;
		/// <summary>
		/// Null means a single-value parameter; any non-null list, even an empty one, makes IsArray
		/// true.
		/// </summary>
		private List<T> _items;
		private string _name;

		/// <summary>
		/// Until a Parameter element is found, the name stays null and the value keeps its default.
		/// </summary>
		public Parameter(XmlReader reader)
		{
			this.ReadXml(reader);
		}

		public Parameter(string name)
		{
			_name = name;
		}
		
		public Parameter(string name, T value)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			_name = name;
			_value = value;
		}
		
		public Parameter(string name, T[] array)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			_name = name;
			// Copies the array into a new list, so later changes to the caller's array do not show
			// here; a null array makes the List constructor throw ArgumentNullException.
			_items = new List<T>(array);
		}

		public string Name
		{
			get { return _name; }
		}

		public object ParameterValue
		{
			// Returns a fresh T[] copy for arrays, otherwise the single value boxed as object.
			get
			{
				if (this.IsArray)
				{
					return this.ToArray();
				}
				else
				{
					return this.Value;
				}
			}
		}

		public T Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public IList<T> Items
		{
			get
			{
				// Creating the list on first read turns the parameter into an array, so merely
				// reading Items on a single-value parameter makes WriteXml write the list and drop
				// Value.
				if (_items == null)
				{
					_items = new List<T>(5);
				}

				return _items;
			}
		}

		internal T[] ToArray()
		{
			if (this.IsArray)
			{
				return _items.ToArray();
			}

			return new T[0];
		}

		public bool IsArray
		{
			get { return (_items != null); }
		}
#region IXmlSerializable implementation

		/// <summary>
		/// Provides an implementation only for the sake of establishing a common model for all serialized types.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// ReadXml method for Parameter&lt;t>.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			bool isArray = false;
			Type valueType = null;

			while (reader.Read())
			{
				if (reader.IsStartElement("Parameter"))
				{
					_name = reader.GetAttribute("name");
					// The true argument makes Type.GetType throw rather than return null when the
					// name cannot be resolved; plain full names resolve only for types in the core
					// library or the calling assembly, while serializable types are written with
					// assembly-qualified names.
					valueType = Type.GetType(reader.GetAttribute("type"), true);

					// A stored type passes when it is T or derives from it, so a stored
					// System.String is accepted by Parameter<object>.
					if (!typeof(T).IsAssignableFrom(valueType))
					{
						throw new InvalidOperationException("Parameter value type is not compatible with the parameter type.");
					}

					string isArrayValue = reader.GetAttribute("isArray");
					// A missing isArray attribute means a single value; bool.Parse accepts the
					// "True" and "False" that WriteXml writes and throws on anything else.
					isArray = (isArrayValue != null) && bool.Parse(isArrayValue);
					if (isArray)
					{
						// Creating the list here means an empty array, written with isArray True
						// and no Value elements, reads back as an empty array rather than a single
						// default value.
						_items = new List<T>(5);
					}

					// A self-closing Parameter element, which WriteXml produces for a null single
					// value, has no end tag to wait for, so the loop stops here and _value keeps
					// its default.
					if (reader.IsEmptyElement)
					{
						break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Parameter")
				{
					break;
				}
				else if (reader.IsStartElement("Value"))
				{
					// The subtree reader confines _readValue to this one Value element; a Value
					// that comes before any Parameter element arrives with a null type and throws.
					this._readValue(reader.ReadSubtree(), valueType, isArray);	
				}
			}
		}

		/// <summary>
		/// The branch is chosen by exact equality with the stored type, so a subclass of a listed
		/// type falls through to the general serializer branch at the end.
		/// </summary>
		private void _readValue(XmlReader reader, Type valueType, bool isArray)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (valueType == null)
			{
				throw new ArgumentNullException("valueType");
			}

			while (reader.Read())
			{
				// The first Read lands on the Value element itself, which the branches below
				// either read as content or hand on as a subtree.
				if (reader.IsStartElement("Value"))
				{
					// Mimimum support should be here for primitive types at a minimum.
					if (valueType == typeof(string))
					{
						if (isArray)
						{
							_items.Add((T)(object)reader.ReadElementContentAsString());
						}
						else
						{
							_value = (T)(object)reader.ReadElementContentAsString();
						}
					}
					else if (valueType == typeof(bool))
					{
						if (isArray)
						{
							_items.Add((T)(object)bool.Parse(reader.ReadElementContentAsString()));
						}
						else
						{
							_value = (T)(object)bool.Parse(reader.ReadElementContentAsString());
						}
					}
					else if (valueType == typeof(DateTime))
					{
						// RoundtripKind restores the UTC, local or unspecified kind marked in the
						// "o" text that _toText writes, and the invariant culture keeps parsing
						// independent of machine settings.
						DateTime value = DateTime.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

						if (isArray)
						{
							_items.Add((T)(object)value);
						}
						else
						{
							_value = (T)(object)value;
						}

					}
					else if (valueType == typeof(double))
					{
						if (isArray)
						{
							_items.Add((T)(object)reader.ReadElementContentAsDouble());
						}
						else
						{
							_value = (T)(object)reader.ReadElementContentAsDouble();
						}
					}
					else if (valueType == typeof(int))
					{
						if (isArray)
						{
							_items.Add((T)(object)reader.ReadElementContentAsInt());
						}
						else
						{
							_value = (T)(object)reader.ReadElementContentAsInt();
						}
					}
					else if (valueType == typeof(long))
					{
						if (isArray)
						{
							_items.Add((T)(object)reader.ReadElementContentAsLong());
						}
						else
						{
							_value = (T)(object)reader.ReadElementContentAsLong();
						}
					}
					else if (valueType == typeof(System.Guid))
					{
						Guid value = new Guid(reader.ReadElementContentAsString());

						if (isArray)
						{
							_items.Add((T)(object)value);
						}
						else
						{
							_value = (T)(object)value;
						}
					}
					else if (valueType == typeof(GarletorObjectToken))
					{
						// Each of these object types receives the Value element's own subtree and
						// reads its content from it.
						GarletorObjectToken value = new GarletorObjectToken(reader.ReadSubtree());

						if (isArray)
						{
							_items.Add((T)(object)value);
						}
						else
						{
							_value = (T)(object)value;
						}
					}
					else if (valueType == typeof(GarletorResourceToken))
					{
						GarletorResourceToken value = new GarletorResourceToken();
						value.ReadXml(reader.ReadSubtree());

						if (isArray)
						{
							_items.Add((T)(object)value);
						}
						else
						{
							_value = (T)(object)value;
						}
					}
					else if (valueType == typeof(GarletorIdentity))
					{
						GarletorIdentity value = GarletorIdentity.Create(reader.ReadSubtree(), true);

						if (isArray)
						{
							_items.Add((T)(object)value);
						}
						else
						{
							_value = (T)(object)value;
						}
					}
					else if (valueType == typeof(ICeafObjectCollection))
					{
						if (isArray)
						{
							_items.Add((T)(object)ObjectModelManager.CreateCeafObjectCollection(reader.ReadSubtree()));
						}
						else
						{
							_value = (T)(object)ObjectModelManager.CreateCeafObjectCollection(reader.ReadSubtree());
						}
					}
					else
					{
						// Only the types WriteXml writes as objects come back through the serializer.
						if ((valueType.GetInterface(typeof(IXmlSerializable).FullName) == null) && (valueType.GetCustomAttributes(typeof(DataContractAttribute), false).Length != 1))
						{
							throw new InvalidOperationException("Parameter value type is neither IXmlSerializable nor a data contract.");
						}

						// Reaching this point requires that the stored type implements
						// IXmlSerializable or carries exactly one DataContract attribute, matching
						// the test that WriteXml applies.
						DataContractSerializer dc = new DataContractSerializer(valueType);
						
						// DataContractSerializer wrote its own root element inside Value, so this
						// Read steps from the Value start tag onto that root before the serializer
						// reads it.
						reader.Read();						
						
						if (isArray)
						{
							_items.Add((T)dc.ReadObject(reader.ReadSubtree()));		
						}
						else
						{
							_value = (T)dc.ReadObject(reader.ReadSubtree());		
						}
					}
				}
			}
		}

		/// <summary>
		/// WriteXml method for Parameter&lt;t>.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// isx and isc record which object encoding T gets; when both stay false, values are
			// written as text by _toText.
			bool isx = false;
			bool isc = false;
			Type type = typeof(T);
			
			// Support for types implementing IXmlSerializable and those implementing 
			// DataContractAttribute which are serialized using DataContractSerializer.
			if (type.GetInterface(typeof(IXmlSerializable).FullName) != null)
			{
				isx = true;
			}
			else
			{						
				// Only attributes declared on T itself count, since inherit is false, and exactly
				// one is required.
				object[] attributes = type.GetCustomAttributes(typeof(DataContractAttribute), false);
				
				if ((attributes != null) && attributes.Length == 1)
				{
					isc = true;
				}
			}

			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("name", this.Name);

			if ((isx) || (isc))
			{
				// The type attribute names T rather than the runtime type of the value, and
				// ReadXml later checks it against its own T.
				writer.WriteAttributeString("type", type.AssemblyQualifiedName);
			}
			else
			{
				writer.WriteAttributeString("type", type.FullName);
			}

			if (this.IsArray)
			{
				// In array mode _value is never written, even if it was set.
				writer.WriteAttributeString("isArray", "True");

				foreach (T item in _items)
				{
					if (isx)
					{
						writer.WriteStartElement("Value");
						((IXmlSerializable)item).WriteXml(writer);
						writer.WriteEndElement();
					}
					else if (isc)
					{
						writer.WriteStartElement("Value");
						DataContractSerializer dc = new DataContractSerializer(type);
						dc.WriteObject(writer, item);
						writer.WriteEndElement();
					}	
					else
					{
						writer.WriteElementString("Value", _toText(item));
					}
				}
			}
			else
			{
				// For a non-nullable value type T this test is always true, so a zero is still
				// written; a null reference produces no isArray attribute and no Value, leaving an
				// empty Parameter element.
				if (_value != null)
				{
					writer.WriteAttributeString("isArray", "False");
		
					if (isx)
					{
						writer.WriteStartElement("Value");
						((IXmlSerializable)_value).WriteXml(writer);
						writer.WriteEndElement();
					}
					else if (isc)
					{
						writer.WriteStartElement("Value");
						DataContractSerializer dc = new DataContractSerializer(type);
						dc.WriteObject(writer, _value);
						writer.WriteEndElement();
					}	
					else
					{
						writer.WriteElementString("Value", _toText(_value));
					}
				}
			}

			writer.WriteEndElement();	
		}

		// Dates keep their milliseconds and kind, doubles all their digits; _readValue reads these and the older general forms.
		private static string _toText(object value)
		{
			if (value is DateTime)
			{
				// The "o" format keeps seven fractional digits and the kind, which DateTime.Parse
				// with RoundtripKind restores.
				return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
			}

			if (value is double)
			{
				// XmlConvert writes infinities and NaN as INF, -INF and NaN, the forms that
				// ReadElementContentAsDouble reads back.
				return XmlConvert.ToString((double)value);
			}

			// Booleans come out as True or False, and integers, longs and Guids in their invariant
			// default form; any other type is written with its ToString output, and _readValue
			// rejects a stored type that is neither listed there, IXmlSerializable, nor a data
			// contract.
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
#endregion
	}
}
