/*
 * Carries a single ticket string, taken at construction from the current thread principal when its
 * identity is a GarletorIdentity, or read from XML, and writes it back as the text of a
 * BusinessTicket element. Create and ToXml pass through XmlUtil for string round trips.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Principal;
using System.Threading;

using BelroTec.Utilities;
using BelroTec.Security;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
	/// <summary>
	/// Note: empty constructor queries <c ref="Thread.CurrentPrincipal"/> for <see ref="Identity"/>.
	/// 		which supplies a <c ref="GarletorIdentity"/> Ticket.
	/// </summary>
	public class BusinessTicket : IXmlSerializable
	{
		/// <summary>
		/// Stays null when the empty constructor finds no GarletorIdentity and no XML or setter
		/// supplies one.
		/// </summary>
		private string _ticket;
#region Public Interface

		public BusinessTicket()
		{
			this._queryGarletorIdentity();
		}
		
		public BusinessTicket(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			this.ReadXml(reader);
		}

		private void _queryGarletorIdentity()
		{
			// Get the BusinessTicket from any GarletorIdentity available with the call
			if (Thread.CurrentPrincipal.Identity is GarletorIdentity)
			{
				_ticket = (Thread.CurrentPrincipal.Identity as GarletorIdentity).Ticket;
			}
		}
		
		public string Ticket
		{
			get { return _ticket; }
			set { _ticket = value; }
		}
#endregion

#region IXmlSerializable interface

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			reader.MoveToContent();
			// Captured before ReadStartElement consumes the start tag; an empty element leaves the
			// ticket unchanged and has no end tag to read.
			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (isEmpty)
			{
				return;
			}

			if (!reader.IsStartElement())
			{
				// Direct text content becomes the ticket: <BusinessTicket>abc</BusinessTicket>
				// gives "abc".
				_ticket = reader.ReadContentAsString();
			}

			// Child BusinessTicket elements also set the ticket, the last one winning, which
			// covers a wrapper element around WriteXml's output; other children are skipped.
			while (reader.IsStartElement())
			{
				if (reader.IsStartElement("BusinessTicket"))
				{
					_ticket = reader.ReadElementContentAsString();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Writes its own BusinessTicket element, so a serializer that adds a root element
			// yields the nested form ReadXml's loop reads.
			writer.WriteStartElement("BusinessTicket");
			writer.WriteValue(_ticket);
			writer.WriteEndElement();
		}
#endregion

#region Public Methods

		public static BusinessTicket Create(string objectXml)
		{
			return XmlUtil.Deserialize<BusinessTicket>(objectXml);
		}

		public string ToXml()
		{
			return XmlUtil.Serialize<BusinessTicket>(this);
		}

		public override string ToString()
		{
			return this.ToXml();
		}
#endregion
	}
}
