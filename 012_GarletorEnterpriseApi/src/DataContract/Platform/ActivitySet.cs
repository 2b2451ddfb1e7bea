/*
 * Keeps a mutable collection of IActivity objects grouped into lists keyed by each object's
 * runtime type full name, alongside a map from key to Type that lets ReadXml recreate instances
 * from XML. Add, Remove and the Clear methods keep the running _count in step with the lists, and
 * the typed getters read a single group looked up by typeof(T).FullName. WriteXml emits every
 * ActivityType element before any Activity element, which is the order ReadXml needs to resolve
 * each Activity's key.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

using BelroTec.Utilities;
using Garletor.Enterprise.Api.Platform;
using static Garletor.Enterprise.Api.Factories.CeafManagers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
	/// <summary>
	/// Summary description for ActivitySet.
	/// </summary>
	[XmlSchemaProvider("ActivitySetSchema", IsAny = true)]
	public class ActivitySet : IXmlSerializable, ICollection<IActivity>
	{
		/// <summary>
		/// Groups activities by runtime type full name, each list in insertion order; created
		/// lazily by the Activities property, or replaced by ReadXml.
		/// </summary>
		private Dictionary<string, List<IActivity>> _activities;
		/// <summary>
		/// Filled by Add from runtime types and by ReadXml from ActivityType elements; WriteXml
		/// writes each entry out with its assembly-qualified name.
		/// </summary>
		private Dictionary<string, Type> _activityTypeMap;
		/// <summary>
		/// Total activities across all groups, maintained by Add, Remove and both Clear methods
		/// rather than recomputed, so Count costs nothing.
		/// </summary>
		private int _count;
		private string _name;

		/// <summary>
		/// Constructor
		/// </summary>
		public ActivitySet()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ActivitySet(IActivity item)
		{
			this.Add(item);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ActivitySet(IActivity[] items)
		{
			this.Add(items);
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

#region Public Methods

		/// <summary>
		/// Gets the available activities for a given IActivity type.
		/// </summary>
		public T[] GetActivities<T>() where T : IActivity, new()
		{
			List<T> at = new List<T>();

			// Only the group keyed by typeof(T).FullName is read, so subclasses of T, stored under
			// their own names, are not returned; a missing group yields an empty array.
			IEnumerator<T> ae = this.GetEnumerator<T>();

			while (ae.MoveNext())
			{
				at.Add(ae.Current);
			}

			return at.ToArray();
		}

		/// <summary>
		/// Gets the available sets of activities.
		/// </summary>
		public IActivity[] GetActivities()
		{
			List<IActivity> allActivities = new List<IActivity>();

			// Groups are concatenated in dictionary enumeration order, each group in insertion
			// order.
			foreach (List<IActivity> activities in this.Activities.Values)
			{
				foreach (IActivity item in activities)
				{
					allActivities.Add(item);
				}
			}

			return allActivities.ToArray();
		}

		/// <summary>
		/// Gets an activity from the set.
		/// </summary>
		public T GetActivity<T>(int index) where T : IActivity, new()
		{
			string aname = typeof(T).FullName;

			// Falls through to default(T) when T has no group or index is outside 0..Count-1; with
			// two activities of type T, index 2 returns default.
			if (this.Activities.ContainsKey(aname))
			{
				if ((index >= 0) && (index < this.Activities[aname].Count))
				{
					return (T)(this.Activities[aname])[index];
				}
			}

			return default(T);
		}

		public void Clear()
		{
			this.Activities.Clear();
			this.ActivityTypeMap.Clear();
			_count = 0;
		}

		public void Clear<T>() where T : IActivity, new()
		{
			string aname = typeof(T).FullName;

			// Drops both the type mapping and the group, subtracting the group size from _count: a
			// total of 5 with 2 of type T becomes 3.
			if (this.ActivityTypeMap.ContainsKey(aname))
			{
				this.ActivityTypeMap.Remove(aname);
			}

			if (this.Activities.ContainsKey(aname))
			{
				_count -= this.Activities[aname].Count;
				this.Activities.Remove(aname);
			}
		}
#endregion


#region Private Properties

		private Dictionary<string, List<IActivity>> Activities
		{
			get
			{
				if (_activities == null)
				{
					_activities = new Dictionary<string, List<IActivity>>(3);
				}

				return _activities;
			}
		}

		private Dictionary<string, Type> ActivityTypeMap
		{
			get
			{
				if (_activityTypeMap == null)
				{
					_activityTypeMap = new Dictionary<string, Type>();
				}

				return _activityTypeMap;
			}
		}

#endregion


#region IXmlSerializable interface

		/// <summary>
		/// Gets the xml schema.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Read from xml.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			
			// Each pass inspects the node under the reader and the loop condition advances it;
			// reading stops after the closing ActivitySet tag or an empty ActivitySet element,
			// leaving the reader on the following node.
			do
			{
				if (reader.IsStartElement("ActivitySet"))
				{
					string value = reader.GetAttribute("count");
					// The count attribute must be present and an invariant-culture integer; it
					// only sizes the new dictionary, which replaces any existing groups.
					int count = int.Parse(value, CultureInfo.InvariantCulture);
					_activities = new Dictionary<string, List<IActivity>>(count);
					_name = reader.GetAttribute("name");

					if (reader.IsEmptyElement)
					{
						reader.Read();
						break;
					}
				}
				else if (reader.IsStartElement("ActivityType"))
				{
					string key = reader.GetAttribute("key");
					string type = reader.GetAttribute("type");
					// Passing true makes an unresolvable type name throw instead of returning
					// null; the resolved type must also implement IActivity.
					Type activityType = Type.GetType(type, true);

					if (!typeof(IActivity).IsAssignableFrom(activityType))
					{
						throw new InvalidOperationException("Activity type does not support IActivity.");
					}

					ActivityTypeMap.Add(key, activityType);
				}
				else if (reader.IsStartElement("Activity"))
				{
					string key = reader.GetAttribute("key");
					// The key must already be registered by an earlier ActivityType element, so
					// those elements have to come first.
					Type cType = ActivityTypeMap[key];

					if (cType == null)
					{
						throw new InvalidOperationException("Could not determine type for IActivity.");
					}
					
					object obj = Activator.CreateInstance(cType);

					if (obj == null)
					{
						throw new InvalidOperationException("Activation failed for IActivity.");
					}

					IActivity activity = obj as IActivity;

					if (activity == null)
					{
						throw new InvalidOperationException("Activated object does not support IActivity.");
					}

					// The subtree reader confines the activity to this Activity element's content;
					// disposing it leaves the outer reader on the element's end tag, which the
					// loop's Read then passes.
					using (XmlReader subtree = reader.ReadSubtree())
					{
						activity.ReadXml(subtree);
					}
					// Add files the activity under its runtime type name and increments _count.
					this.Add(activity);
				}
				else if ((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == "ActivitySet"))
				{
					reader.Read();
					break;
				}
			} while (reader.Read());
		}

		public static XmlQualifiedName ActivitySetSchema(XmlSchemaSet xs)
		{
			return null;
		}

		/// <summary>
		/// Write to xml.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			writer.WriteStartElement("ActivitySet");
			// Writes the number of type groups, not activities: three activities of two types give
			// count="2".
			writer.WriteAttributeString("count", Activities.Count.ToString(CultureInfo.InvariantCulture));

			if (_name != null)
			{
				writer.WriteAttributeString("name", _name);
			}
			
			// Child elements are written only when both maps exist; an untouched set writes just
			// the bare ActivitySet element.
			if ((_activityTypeMap != null) && (_activities != null))
			{
				foreach (KeyValuePair<string, Type> kvp in _activityTypeMap)
				{
					writer.WriteStartElement("ActivityType");
					writer.WriteAttributeString("key", kvp.Key);
					writer.WriteAttributeString("type", kvp.Value.AssemblyQualifiedName);
					writer.WriteEndElement();
				}

				foreach (KeyValuePair<string, List<IActivity>> kvp in _activities)
				{
					foreach (IActivity activity in kvp.Value)
					{
						writer.WriteStartElement("Activity");
						// The key comes from the activity's DefaultHandler, and ReadXml looks it
						// up in the type map written above.
						writer.WriteAttributeString("key", activity.DefaultHandler);
						activity.WriteXml(writer);
						writer.WriteEndElement();
					}
				}

			}

			writer.WriteEndElement();
		}

#endregion

#region ICollection<IActivity> interface

		public IEnumerator<T> GetEnumerator<T>() where T : IActivity, new()
		{
			string aname = typeof(T).FullName;

			if (this.Activities.ContainsKey(aname))
			{
				foreach (IActivity activity in this.Activities[aname])
				{
					yield return (T)activity;
				}
			}
		}

		/// <summary>
		/// Convenience routine to get a single activity from the set
		/// 
		/// Note: Returns the first activity in the enumeration, application
		/// control is required to guarantee that there is only a single activity. 
		/// </summary>
		public IActivity GetSingleActivity()
		{
			// Returns the first item of the first group in dictionary order, or null with no
			// groups; Value[0] exists because Add never leaves a group empty and Remove drops
			// groups that become empty.
			if ((_activities != null) && (_activities.Count >= 1))
			{
				IEnumerator<KeyValuePair<string, List<IActivity>>> enumerator = _activities.GetEnumerator();

				if (enumerator.MoveNext())
				{
					return enumerator.Current.Value[0];
				}
			}

			return null;
		}
		
		/// <summary>
		/// Adds an item to the end of the set.
		/// </summary>
		public void Add(IActivity item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Grouping uses the runtime type, not the declared one; the first item of a type
			// registers its map entry and a list of capacity 2.
			Type type = item.GetType();

			if (!this.ActivityTypeMap.ContainsKey(type.FullName))
			{
				this.ActivityTypeMap.Add(type.FullName, type);
			}

			if (!this.Activities.ContainsKey(type.FullName))
			{
				this.Activities.Add(type.FullName, new List<IActivity>(2));
			}

			this.Activities[type.FullName].Add(item);
			_count++;
		}

		/// <summary>
		/// Adds an item to the end of the set.
		/// </summary>
		public void Add(IActivity[] items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			// Items are added one at a time, so a null element throws after the earlier ones are
			// already in the set.
			for (int i = 0; i < items.Length; i++)
			{
				this.Add(items[i]);
			}
		}

		/// <summary>
		/// Summary description for ToString.
		/// </summary>
		public override string ToString()
		{
			return this.ToXml();
		}

		/// <summary>
		/// Summary description for ToXml.
		/// </summary>
		public string ToXml()
		{
			return XmlUtil.Serialize(this);
		}

#endregion

#region ICollection<IActivity> Members

		public bool Contains(IActivity item)
		{
			if ((item == null) || (_activities == null))
			{
				return false;
			}

			List<IActivity> activities;

			// Finds the group for the item's runtime type, then List.Contains compares with the
			// item's Equals.
			if (_activities.TryGetValue(item.GetType().FullName, out activities))
			{
				return activities.Contains(item);
			}

			return false;
		}

		public void CopyTo(IActivity[] array, int arrayIndex)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			if (arrayIndex < 0)
			{
				throw new ArgumentOutOfRangeException("arrayIndex");
			}

			if (_activities == null)
			{
				return;
			}

			// Groups are copied back to back: groups of 2 and 3 starting at arrayIndex 1 fill
			// slots 1-2 then 3-5; List.CopyTo throws if the array lacks room.
			int targetHandle = arrayIndex;

			IEnumerator<KeyValuePair<string, List<IActivity>>> enumerator = _activities.GetEnumerator();
			
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, List<IActivity>> kvp = enumerator.Current;
				kvp.Value.CopyTo(array, targetHandle);
				targetHandle += enumerator.Current.Value.Count;
			}
		}

		public int Count
		{
			get { return _count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(IActivity item)
		{
			if ((item == null) || (_activities == null))
			{
				return false;
			}

			string aname = item.GetType().FullName;
			List<IActivity> activities;

			// Removes the first equal item in its group and drops the group once empty, keeping
			// the no-empty-group rule GetSingleActivity relies on.
			if (_activities.TryGetValue(aname, out activities) && activities.Remove(item))
			{
				if (activities.Count == 0)
				{
					_activities.Remove(aname);
				}

				_count--;
				return true;
			}

			return false;
		}

#endregion

#region IEnumerable<IActivity> Members

		public IEnumerator<IActivity> GetEnumerator()
		{
			// Yields in the same order as GetActivities() without building an array.
			foreach (List<IActivity> activities in this.Activities.Values)
			{
				foreach (IActivity activity in activities)
				{
					yield return activity;
				}
			}
		}
#endregion

#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

#endregion
	}
}
